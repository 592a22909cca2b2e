/*
 * Applies one arithmetic or comparison operator to each received value, using a stored operand.
 * SetValue changes the operand, and UpdateDisplay shows the operator symbol followed by the
 * operand. ReceiveValue writes the result to currentValue and queues a send. Comparisons yield 1
 * or 0. The operator and operand are saved as "opType" and "compareValue".
 */
using UnityEngine;

public class LogicFunctionMath : LogicStructure
{
    public MathOperator mathOperator;
    public TextMesh textMesh;

    public PropertyItem<float> storedValue;

    protected override void Awake()
    {
        base.Awake();
        // Changing the operand through the property redraws the text through this callback.
        storedValue = new PropertyItem<float>(UpdateDisplay);
    }

    public override void OnCreatedFromCursor(StructureType type)
    {
        base.OnCreatedFromCursor(type);

        mathOperator = MathOperator.Add;
        // New placements start as "+1".
        storedValue.InitializeValue(1);

        UpdateDisplay();
    }

    public override StructureData GetData()
    {
        StructureData data = base.GetData();
        data.AddFloat("compareValue", storedValue.value);
        data.AddProperty("opType", mathOperator.ToString());

        return data;
    }

    /// <summary>
    /// A read-only view of the operand; changes go through SetValue.
    /// </summary>
    public float compareValue
    {
        get
        {
            return storedValue.value;
        }
    }

    public override void LoadFromData(StructureData data)
    {        
        storedValue.InitializeValue(data.FloatProperty("compareValue"));
        data.TryGetEnumProperty("opType", ref mathOperator);

        base.LoadFromData(data);
    }

    public override void UpdateDisplay()
    {
        base.UpdateDisplay();

        if (mathOperator == MathOperator.Add)
        {
            textMesh.text = "+" + compareValue;
        }
        else if (mathOperator == MathOperator.Subtract)
        {
            textMesh.text = "-" + compareValue;
        }
        else if (mathOperator == MathOperator.Multiply)
        {
            textMesh.text = "*" + compareValue;
        }
        else if (mathOperator == MathOperator.Divide)
        {
            textMesh.text = "/" + compareValue;
        }
        else if (mathOperator == MathOperator.Equals)
        {
            textMesh.text = "==" + compareValue;
        }
        else if (mathOperator == MathOperator.NotEquals)
        {
            textMesh.text = "!=" + compareValue;
        }
        else if (mathOperator == MathOperator.GreaterThan)
        {
            textMesh.text = ">" + compareValue;
        }
        else if (mathOperator == MathOperator.GreaterEqualThan)
        {
            textMesh.text = ">=" + compareValue;
        }
        else if (mathOperator == MathOperator.LesserThan)
        {
            textMesh.text = "<" + compareValue;
        }
        else if (mathOperator == MathOperator.LesserEqualThan)
        {
            textMesh.text = "<=" + compareValue;
        }
        else if (mathOperator == MathOperator.Modulo)
        {
            textMesh.text = "%" + compareValue;
        }
    }

    public override void SetValue(float value)
    {
        storedValue.ChangeValue(value);
        UpdateDisplay();
    }

    public override void ReceiveValue(float valueToProcess)
    {
        if (mathOperator == MathOperator.Add)
        {
            currentValue = valueToProcess + compareValue;
        }
        else if (mathOperator == MathOperator.Subtract)
        {
            currentValue = valueToProcess - compareValue;
        }
        else if (mathOperator == MathOperator.Multiply)
        {
            currentValue = valueToProcess * compareValue;
        }
        else if (mathOperator == MathOperator.Divide)
        {
            // Division truncates both sides to int: 7.9 / 2.5 becomes 7 / 2 = 3. An operand such
            // as 0.4 truncates to 0, so the input is dropped and nothing is sent.
            if((int)compareValue == 0) 
            {
                return;
            }
            currentValue = (int)valueToProcess / (int)compareValue;
        }
        else if (mathOperator == MathOperator.Equals)
        {
            // Comparisons use exact float equality and yield 1 or 0.
            currentValue = valueToProcess == compareValue ? 1 : 0;
        }
        else if (mathOperator == MathOperator.NotEquals)
        {
            currentValue = valueToProcess == compareValue ? 0 : 1;
        }
        else if (mathOperator == MathOperator.GreaterThan)
        {
            currentValue = valueToProcess > compareValue ? 1 : 0;
        }
        else if (mathOperator == MathOperator.GreaterEqualThan)
        {
            currentValue = valueToProcess >= compareValue ? 1 : 0;
        }
        else if (mathOperator == MathOperator.LesserThan)
        {
            currentValue = valueToProcess < compareValue ? 1 : 0;
        }
        else if (mathOperator == MathOperator.LesserEqualThan)
        {
            currentValue = valueToProcess <= compareValue ? 1 : 0;
        }
        else if (mathOperator == MathOperator.Modulo)
        {
            // A zero operand drops the input without sending.
            if (compareValue == 0)
            {
                return;
            }
            // For operands above 1, 7 % 3 gives 1 and 7.5 % 2 gives 1.5. Any other nonzero operand
            // keeps the previous currentValue but still queues it.
            if (compareValue > 1)
            { 
                currentValue = valueToProcess % compareValue;
            }
        }

        // Every operator reaches this line except the early returns for division and modulo.
        isQueuedForSend = true;
    }
}
