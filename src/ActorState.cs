/*
 * Defines the abstract state contract and the concrete player states. Enter receives the owning
 * Actor as its first argument, caches it, and sets animator booleans and the _isCanMoving flag.
 * Update runs each frame through Actor.UpdateState and calls Actor.Move in the moving states,
 * while Exit undoes what Enter set and drops the cached actor. RebornState is the only state that
 * leaves on its own, switching to Idle once the reborn animation has finished.
 */
using UnityEngine;
public abstract class ActorState
{
    public abstract ActorStateType StateType { get; }
    public abstract void Enter(params object[] param);
    public abstract void Update();
    public abstract void Exit();
}

public class IdleState : ActorState
{
    private Actor _actor;

    public override ActorStateType StateType
    {
        get { return ActorStateType.Idle; }
    }

    public override void Enter(params object[] param)
    {
        // The cast yields null for an argument that is not an Actor, and Enter then leaves
        // everything untouched.
        _actor = param[0] as Actor;
        if (_actor != null)
        {
            _actor._animator.SetBool("Move", false);
            _actor._isCanMoving = true;
            // Zeroes the Rigidbody velocity so the actor stops at once instead of drifting.
            _actor.StopMove();

        }
    }

    public override void Update()
    {
    }

    public override void Exit()
    {
        _actor = null;
    }
   
}

public class MoveState : ActorState
{
    private Actor _actor;

    public override ActorStateType StateType
    {
        get { return ActorStateType.Move; }
    }

    public override void Enter(params object[] param)
    {
        _actor = param[0] as Actor;
        if (_actor != null)
        {
            _actor._animator.SetBool("Move", true);
            _actor._isCanMoving = true;
            // The tail particles and the circle animator are looked up by child name on every
            // Enter and Exit rather than cached.
            CandyUtils.FindComponent<ParticleSystem>(_actor.gameObject, "PlayerTail").Play();
            CandyUtils.FindGameObject(_actor.gameObject, "circleLayer").GetComponent<Animator> ().SetBool("Move", true);
        }
    }

    public override void Update()
    {
        if (_actor != null)
        {
            // For a PlayerActor, Move only recomputes the target point moveDirection, and its
            // FixedUpdate turns that point into velocity.
            _actor.Move();
        }
    }

    public override void Exit()
    {
        if (_actor != null)
        {
            _actor._isCanMoving = false;
            CandyUtils.FindComponent<ParticleSystem>(_actor.gameObject, "PlayerTail").Stop();
            CandyUtils.FindGameObject(_actor.gameObject, "circleLayer").GetComponent<Animator> ().SetBool("Move", false);

            _actor = null;
        }
    }
}

public class DieState : ActorState
{
    private Actor _actor;

    public override ActorStateType StateType
    {
        get { return ActorStateType.Die; }
    }

    public override void Enter(params object[] param)
    {
        _actor = param[0] as Actor;
        if (_actor != null)
        {
            // Move keeps being called in this state, but PlayerActor.FixedUpdate zeroes velocity
            // while in Die, so the body stays put.
            _actor._animator.SetBool("Die", true);
            _actor._animator.SetBool("Move", false);
            _actor._isCanMoving = true;
        }
    }

    public override void Update()
    {
        if (_actor != null)
        {
            
            _actor.Move();
            
        }
    }

    public override void Exit()
    {
        _actor._isCanMoving = true;
        _actor = null;
    }
}

public class RebornState : ActorState
{
    private Actor _actor;
    private bool _isRebornPlayed;

    public override ActorStateType StateType
    {
        get { return ActorStateType.Reborn; }
    }

    public override void Enter(params object[] param)
    {
        _actor = param[0] as Actor;
        // Reset on each Enter so that a later rebirth waits for its own pass through the
        // animation.
        _isRebornPlayed = false;

        if (_actor != null)
        {
            _actor._animator.SetBool("Die", false);
            _actor._animator.SetBool("Move", false);
            _actor._isCanMoving = false;
        }
        
    }

    public override void Update()
    {
        // Only layer 0 is checked. The animator reaches player@Reborn a frame or more after Enter;
        // once it has played it and left it, the actor returns to Idle.
        if (_actor._animator.GetCurrentAnimatorStateInfo(0).IsName("player@Reborn"))
        {
            _isRebornPlayed = true;
        }
        else if (_isRebornPlayed)
        {
            // TransState calls this state's Exit, which clears _actor, so nothing may use _actor
            // after this call in the same Update.
            _actor.TransState(ActorStateType.Idle);
        }
    }

    public override void Exit()
    {
        _actor._isCanMoving = true;
        _actor = null;
    }
}

public class SuccessState : ActorState
{
    private Actor _actor;

    public override ActorStateType StateType
    {
        get { return ActorStateType.Success; }
    }

    public override void Enter(params object[] param)
    {
        _actor = param[0] as Actor;

        if (_actor != null)
        {
            _actor._animator.SetBool("Success", true);
            // Shot is cleared along with Move so that neither animation stays on under Success.
            _actor._animator.SetBool("Move", false);
            _actor._animator.SetBool("Shot", false);
            _actor._isCanMoving = true;
        }

    }

    public override void Update()
    {
        if (_actor != null)
        {
            _actor.Move();
        }
    }

    public override void Exit()
    {
        _actor._isCanMoving = true;
        _actor = null;
    }
}

public class SuccessLeaveState:ActorState {
    private Actor _actor;

    public override ActorStateType StateType
    {
        get { return ActorStateType.SuccessLeave; }
    }

    public override void Enter(params object[] param)
    {
        _actor = param[0] as Actor;

        if (_actor != null)
        {
            _actor._animator.SetBool("Success", true);
             _actor._animator.SetBool("Move", false);
            _actor._animator.SetBool("Shot", false);
            // Sets the same flags as SuccessState plus LevelOut. Update is empty, so Move is not
            // called here, and PlayerActor.FixedUpdate has no branch for this state.
            _actor._animator.SetBool("LevelOut", true);
            _actor._isCanMoving = true;
        }
    }

    public override void Update()
    {
       
    }

    public override void Exit()
    {
        _actor._isCanMoving = true;
        _actor = null;
    }
}

public class CannonState : ActorState
{
    private Actor _actor;

    public override ActorStateType StateType
    {
        get { return ActorStateType.Cannon; }
    }

    public override void Enter(params object[] param)
    {
        _actor = param[0] as Actor;
        if (_actor != null)
        {
            _actor._animator.SetBool("Success", false);
            _actor._animator.SetBool("Move", false);
            _actor._animator.SetBool("Shot", true);
            // Joystick movement is blocked while Shot plays. PlayerActor moves the body itself
            // whenever isShotting is set, at cannonSpeedScale times the normal speed.
            _actor._isCanMoving = false;
        }
    }

    public override void Update()
    {
        if (_actor != null)
        {
            _actor.Move();
        }

    }

    public override void Exit()
    {
        _actor._isCanMoving = true;
        // Shot is cleared here because entering Idle, Move, Die or Reborn never touches that flag.
        _actor._animator.SetBool("Shot", false);
        _actor = null;
    }
}
