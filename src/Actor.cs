/*
 * Provides the shared state machine for a MonoBehaviour character. Subclasses fill _actorStateDic
 * and pick a starting state during Awake, and ActorManager then runs the current state's Update
 * each frame through UpdateState. TransState swaps states by exiting the old one before entering
 * the new one, passing the actor as the argument, and keeps _stateType in step. The Rigidbody is
 * fetched in Start, after the states already exist.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 角色类基类
/// </summary>
public abstract class Actor : MonoBehaviour
{
    public bool _debug = false;

    public float Speed = 0.3f; // 移动速度
    public int _uid; //唯一Actorid
    public string _name;
    public bool _isCanMoving;
    public bool _isAiPlayer;
    public float accel = 20f; // 加速倍率
    public float decel = 100f; //减速倍率
    [HideInInspector] public Quaternion PlayerAnger;
    [HideInInspector] public float DistanceToTarget;
    [HideInInspector] public Vector3 direction;
    [HideInInspector] public Vector3 moveDirection;
    [HideInInspector] public Vector3 movingObjSpeed;

    [HideInInspector] public Vector3 currentSpeed;

    public ActorStateType _stateType;

    public Direction _direction;

    public Animator _animator;

    public Rigidbody sRigidbody;

    public Transform Raycast_top;
    public Transform Raycast_down;
    public Transform CarryPos;
    public Dictionary<ActorStateType, ActorState> _actorStateDic = new Dictionary<ActorStateType, ActorState>();

    public ActorState _curState { get; set; }


    public float weightChange = 0.3f;

    public Vector3 throwForce = new Vector3(3, 4, 0);

    private Vector3 holdPos;

    private RigidbodyInterpolation objectDefInterpolation;

    private RigidbodyConstraints objectConstraints;

    private Transform _transform;

    protected abstract void InitState();

    protected abstract void InitCurState();

    protected abstract void SupperStart();

    /// <summary>
    /// InitState must run before InitCurState, because the starting state is taken from the
    /// dictionary that InitState fills.
    /// </summary>
    private void Awake()
    {
        _transform = transform;
        InitState();
        InitCurState();
    }

    void Start()
    {
        // Replaces any Inspector-assigned Rigidbody with the component on this GameObject, then
        // lets the subclass finish its setup.
        sRigidbody = gameObject.GetComponent<Rigidbody>();

        SupperStart();
    }

    /// <summary>
    /// 切换状态
    /// </summary>
    /// <param name="stateType"></param>
    public void TransState(ActorStateType stateType)
    {
        // Nothing happens when no state is active, when the target equals the current state, or
        // when the target was never registered. The old state is exited only after the target has
        // been found.
        if( _curState == null )
        {
            return;
        }
        if (_curState.StateType == stateType)
        {
            return;
        }

        ActorState tempState;
        if (_actorStateDic.TryGetValue(stateType, out tempState))
        {
            _curState.Exit();
            _curState = tempState;

            _stateType = _curState.StateType;
            _curState.Enter(this);
        }
    }

    public void UpdateState()
    {
        if (_curState != null)
        {
            _curState.Update();
        }
    }

    public virtual void Move()
    {

    }

    public void PlayAnim(string name)
    {
        _animator.SetBool("Move", true);
    }

    public void StopMove()
    {
        sRigidbody.velocity = Vector3.zero;
    }
}
