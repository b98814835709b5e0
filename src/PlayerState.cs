/// <summary>
/// Lifecycle states with implicit values zero through seven in declared order, ending at Dead.
/// </summary>
public enum PlayerState
{
    Initialized,
    Preparing,
    Prepared,
    Started,
    Paused,
    Stopped,
    Completed,
    Dead
}
