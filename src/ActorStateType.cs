/// <summary>
/// Keys of Actor._actorStateDic; each ActorState reports its own.
/// </summary>
public enum ActorStateType
{
    Idle,
    Move,
    Die,
    Reborn,
    Success,
    SuccessLeave,
    Cannon
}
