/*
 * Player-controlled actor that turns on-screen joystick events from a HandlePanel into state
 * changes and Rigidbody motion. InitState subscribes to the panel's events and registers the
 * states. The joystick angle switches the actor into Move and sets PlayerAnger, and releasing the
 * joystick returns it to Idle. Each frame Move places moveDirection one Speed step ahead, and
 * FixedUpdate then faces PlayerAnger, sets velocity toward that point with MoveTo and damps it
 * with ManageSpeed.
 */
using UnityEngine;

/// <summary>
/// 角色类
/// </summary>
public class PlayerActor : Actor
{
    [HideInInspector]
    public HandlePanel sHandlePanel;

    GameObject navGo;
    GameObject navCircle;
    Player player;

    public bool isJump;
    public bool isShotting;
    float cannonSpeedScale = 2.5f;
    float touchSpeedScale = 1f;

    protected override void InitState()
    {
        player = GetComponent<Player>();
        //注册 操作杆 事件
        sHandlePanel = CandyUtils.FindGameObject("Canvas", "HandlePanel").GetComponent<HandlePanel>();
        sHandlePanel.OnMoveStart += HandleMoveStart;//开始
        sHandlePanel.OnMoveAngle += HandleMoveAngle;//移动
        sHandlePanel.OnMoveEnd += HandleMoveEnd;//结束
        sHandlePanel.OnMoveInfo += HandleMoveInfo;//速度倍率
        sHandlePanel.gameObject.SetActive(true);
        //定义角色状态
        _actorStateDic[ActorStateType.Idle] = new IdleState();
        _actorStateDic[ActorStateType.Move] = new MoveState();
        _actorStateDic[ActorStateType.Die] = new DieState();
        _actorStateDic[ActorStateType.Reborn] = new RebornState();
        _actorStateDic[ActorStateType.Success] = new SuccessState();
        _actorStateDic[ActorStateType.SuccessLeave] = new SuccessLeaveState();
        _actorStateDic[ActorStateType.Cannon] = new CannonState();

        navGo = CandyUtils.FindGameObject(gameObject, "nav");
        navCircle = CandyUtils.FindGameObject(gameObject, "navCircle");
    }

    protected override void InitCurState()
    {
        _curState = _actorStateDic[ActorStateType.Idle];
        _curState.Enter(this);
    }

    protected override void SupperStart()
    {
    }

    void FixedUpdate()
    {
        if (_curState.StateType == ActorStateType.Move)
        {
            // Skipped while isJump is set, which leaves the Rigidbody to its own physics.
            if (isJump == false)
            {
                transform.rotation = PlayerAnger;
                MoveTo(moveDirection, accel, 0.1f, false);
                ManageSpeed(decel, Speed + movingObjSpeed.magnitude, true);
            }
        }
        else if (_curState.StateType == ActorStateType.Cannon)
        {
            if(isShotting)
            {
                transform.rotation = PlayerAnger;
                MoveTo(moveDirection, accel, 0.1f, false);
                // In the cannon the speed cap scales by cannonSpeedScale, and when not shooting
                // only the facing is updated.
                ManageSpeed(decel, Speed * cannonSpeedScale + movingObjSpeed.magnitude, true);
            }
            else
            {
                transform.rotation = PlayerAnger;
            }
        }
        else if (_curState.StateType == ActorStateType.Die || _curState.StateType == ActorStateType.Success  )
        {
            // Die and Success zero the velocity every physics step, cancelling the movement their
            // Update still computes.
            sRigidbody.velocity = Vector3.zero;
        }
    }

    [SerializeField] private float m_GroundCheckDistance=1;
    bool m_IsGrounded = true;
    Vector3 m_GroundNormal;
    private void CheckGroundStatus()
    {
      
        RaycastHit hitInfo;
       
        // The ray starts 0.1 above the pivot so that a pivot resting on the floor still hits it.
        // On a miss the normal falls back to up.
        if (Physics.Raycast(transform.position + (Vector3.up * 0.1f), Vector3.down, out hitInfo, m_GroundCheckDistance))
        {
            m_GroundNormal = hitInfo.normal;
            m_IsGrounded = true;
        }
        else
        {
            m_IsGrounded = false;
            m_GroundNormal = Vector3.up;
        }
    }

    public bool MoveTo(Vector3 destination, float acceleration, float stopDistance, bool ignoreY)
    {
        Vector3 RelativeMovePos = destination - transform.position;
        CheckGroundStatus();
        // Projecting onto the ground normal makes the step follow slopes, and with the fallback up
        // normal it simply drops the vertical part.
        RelativeMovePos = Vector3.ProjectOnPlane (RelativeMovePos, m_GroundNormal);

        if (ignoreY == true)
        {
            RelativeMovePos.y = 0;
        }

        DistanceToTarget = RelativeMovePos.magnitude;

        if (DistanceToTarget <= stopDistance)
        {
            return true;
        }

        if (_curState.StateType == ActorStateType.Cannon)
        {
            // The distance only decides whether to move, not how fast. For example, Speed 0.3 with
            // a joystick ratio of 0.5 and SpeedScale 1 gives 0.15, and in the cannon 0.3 × 2.5
            // gives 0.75.
            sRigidbody.velocity = RelativeMovePos.normalized * Speed * cannonSpeedScale* LevelManager.Instance.SpeedScale;
        }
        else
        {
            sRigidbody.velocity = RelativeMovePos.normalized * Speed * touchSpeedScale * LevelManager.Instance.SpeedScale;
        }

        return false;

    }
    public void ManageSpeed(float deceleration, float maxSpeed, bool ignoreY)
    {
        currentSpeed = sRigidbody.velocity;
        if (ignoreY == true)
        {
            currentSpeed.y = 0;

        }

        if (currentSpeed.magnitude > 0)
        {
            // Removes decel × deltaTime of the horizontal velocity as a direct velocity change. It
            // removes the same amount again, based on the velocity read before braking, if the
            // speed still exceeds maxSpeed.
            sRigidbody.AddForce(currentSpeed * -1 * deceleration * Time.deltaTime, ForceMode.VelocityChange);
            if (sRigidbody.velocity.magnitude > maxSpeed) sRigidbody.AddForce(currentSpeed * -1 * deceleration * Time.deltaTime, ForceMode.VelocityChange);
        }
    }
   
    public override void Move()
    {
        base.Move();

        // 获取轴向
        float h = Input.GetAxisRaw("Horizontal");
        float v = Input.GetAxisRaw("Vertical");

        // The target lies one Speed length along transform.right, so Speed 0.3 puts it 0.3 ahead,
        // beyond MoveTo's 0.1 stop distance on flat ground.
        direction = transform.right * Speed;
        moveDirection = transform.position + direction;
    }

    #region 角色状态操作

    void HandleMoveAngle(Quaternion orientation)
    {
        // Before IsRealStart only the facing is stored. Afterwards any state except Die, Reborn,
        // Success and Move switches to Move.
        if(player.IsRealStart)
        {
            if (_curState.StateType != ActorStateType.Die && _curState.StateType != ActorStateType.Reborn &&
                _curState.StateType != ActorStateType.Success && _curState.StateType != ActorStateType.Move)
            {
                TransState(ActorStateType.Move);
            }
        }
        PlayerAnger = orientation;
      
    }

    void HandleMoveStart()
    {
        navGo.SetActive(true);
        navCircle.transform.localPosition = Vector3.zero;
    }

    void HandleMoveInfo(Quaternion quaternion, float ratio)
    {
        var tempAngle = quaternion.eulerAngles;
        navCircle.transform.localPosition = Vector3.right * ratio;
        // The same ratio offsets the nav circle and scales the touch speed used in MoveTo.
        touchSpeedScale = ratio;
    }

    void HandleMoveEnd()
    {
        // Only Move drops back to Idle on release, so a release during Cannon or Die changes
        // nothing here.
        if (_curState.StateType == ActorStateType.Move)
        {
            TransState(ActorStateType.Idle);
        }

        navCircle.transform.localPosition = Vector3.zero;
        navGo.SetActive(false);
    }

    public void Die()
    {
        // Dying while already dead or reborning does nothing, so the panel is hidden only once per
        // death.
        if (_curState.StateType != ActorStateType.Die && _curState.StateType != ActorStateType.Reborn)
        {
            TransState(ActorStateType.Die);
            sHandlePanel.CancelTouch();
            sHandlePanel.Hide();
        }
    }

    public void Reborn()
    {
        // Reborn is accepted only from Die, and RebornState later returns the actor to Idle by
        // itself.
        if (_curState.StateType == ActorStateType.Die)
        {
            TransState(ActorStateType.Reborn);

        }
    }
    #endregion

    private void OnDestroy()
    {
        if (sHandlePanel)
        {
            sHandlePanel.OnMoveStart -= HandleMoveStart;//开始
            sHandlePanel.OnMoveAngle -= HandleMoveAngle;//移动
            sHandlePanel.OnMoveEnd -= HandleMoveEnd;//结束  
            sHandlePanel.OnMoveInfo -= HandleMoveInfo;//速度倍率

            sHandlePanel.CancelTouch();
        }
    }
}
