using System;

/// <summary>
/// Whether the level's simulation is running (pieces moving, matches resolving) or idle.
/// </summary>
public class LevelSimulation
{
    private bool isRunning;

    public event Action IsRunningChanged;

    public bool IsRunning
    {
        get { return isRunning; }
        set
        {
            if (isRunning == value)
            {
                return;
            }
            isRunning = value;
            if (IsRunningChanged != null)
            {
                IsRunningChanged();
            }
        }
    }
}
