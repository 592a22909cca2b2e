/// <summary>
/// Moves a 0 to 1 progress value toward the target state at separate in and out rates per unit of
/// time, clamping at both ends.
/// </summary>
public class ProgressAnimator
{
    public bool targetState;
    public float progress;

    public float inRate;
    public float outRate;
    public bool didChange;

    public ProgressAnimator(float rate)
    {
        inRate = rate;
        outRate = rate;
    }

    public ProgressAnimator(float inRate, float outRate)
    {
        this.inRate = inRate;
        this.outRate = outRate;
    }

    public void JumpToState(bool nextState)
    {
        targetState = nextState;
        if (targetState == true)
            progress = 1f;
        else
            progress = 0f;
    }

    /// <summary>
    /// Call once per frame; didChange is true whenever progress was not already at the target's
    /// end, e.g. a rate of 2 over 0.1 seconds adds 0.2.
    /// </summary>
    public void UpdateWithTime(float elapsedTime)
    {
        didChange = false;
        if (targetState == true)
        {
            if (progress < 1f)
            {
                progress += elapsedTime * inRate;
                didChange = true;
                if (progress > 1f)
                    progress = 1f;
            }
        }
        else
        {
            if (progress > 0f)
            {
                progress -= elapsedTime * outRate;
                didChange = true;
                if (progress < 0f)
                    progress = 0f;
            }
        }
    }

}
