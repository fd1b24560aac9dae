/// <summary>
/// The zombie's states.
/// </summary>
public enum FsmState
{
    Patroling,
    Idle,
    Chasing
}
