/*
 * Delays a value. ReceiveValue stores the input and starts the countdown from maxTime. Update
 * subtracts game time and queues the send once the countdown reaches zero. SetValue changes the
 * delay, and both maxTime and the remaining countdown are saved.
 */
using UnityEngine;

public class LogicFunctionTimer : LogicStructure
{
    float currentTime;
    public PropertyItem<float> maxTime;

    bool isRunning;
    float timerCountdown;

    protected override void Awake()
    {
        base.Awake();
        maxTime = new PropertyItem<float>();
    }

    protected override void Update()
    {
        if (isRunning)
        {
            timerCountdown -= TimeManager.deltaGameTime;
            if (timerCountdown <= 0)
            {
                // With maxTime 1 and frames of 0.4 seconds, the send is queued on the third frame.
                isQueuedForSend = true;
                timerCountdown = 0;
                isRunning = false;
            }
        }

        base.Update();

    }

    public override void OnCreatedFromCursor(StructureType type)
    {
        base.OnCreatedFromCursor(type);

        maxTime.InitializeValue(1);
    }

    public override StructureData GetData()
    {
        StructureData data = base.GetData();
        data.AddFloat("maxTime", maxTime.value);
        data.AddFloat("timerCountdown", timerCountdown);

        return data;
    }

    public override void SetValue(float value)
    {
        maxTime.ChangeValue(value);
    }

    public override void ReceiveValue(float valueToProcess)
    {
        currentValue = valueToProcess;
        // An input that arrives mid-countdown restarts it from maxTime, so only the latest value
        // is sent.
        timerCountdown = maxTime.value;
        isRunning = true;
    }

    public override void LoadFromData(StructureData data)
    {        
        maxTime.InitializeValue(data.FloatProperty("maxTime"));
        timerCountdown = data.FloatProperty("timerCountdown");

        base.LoadFromData(data);
    }
}
