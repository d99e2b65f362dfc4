/*
 * Moves a guard along a waypoint path built from numbered objects under the guard's parent,
 * turning smoothly toward each segment and pausing at points that have a wait time. Start collects
 * the points and their block properties into parallel lists. GetNextWayPoint advances an index by
 * loop, ping-pong or forced-reverse rules, and Update eases the rotation and calls MoveTo each
 * frame until the point is reached. Walls touched by this body or by GuardCollider make the guard
 * turn back. Bombs and spikes call Die, which disables colliders, fades the light, shrinks and
 * destroys the guard and removes its path line.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 守护者
/// </summary>
public class Guard : ObjectBase
{
    /// <summary>
    /// Waypoint positions in the parent's local space; index 0 is the guard's own starting
    /// position.
    /// </summary>
    List<Vector3> WayPointList;
    /// <summary>
    /// Parallel to WayPointList: entry i holds the block property of point i, and the wait time for
    /// leaving point i is read from it.
    /// </summary>
    List<LevelScriptObject.BlockProperty> blockPropertyList;
    /// <summary>
    /// Index into WayPointList of the point currently being moved toward.
    /// </summary>
    int currentPointNo;
    public float speed = 3.5f;
    Vector3 startPos;
    Vector3 toPos;
    public float DistanceToTarget;
    public Quaternion targetRotation;
    public Vector3 eulerAngle;
    public Vector3 needRotateAngle;
    public Vector3 toAngle;

    Rigidbody sRigidbody;
    Animator animator;
    LevelScriptObject.LoopType loopType;
    /// <summary>
    /// Seconds left to stand still; Update counts it down before moving again.
    /// </summary>
    float stopTime;

    bool isGuardDie = false;

    /// <summary>
    /// Set by wall contacts, then consumed and cleared by GetNextWayPoint.
    /// </summary>
    [HideInInspector]
    public bool isForceReverse;
    /// <summary>
    /// Counts wall hits from GuardCollider; on a looping path its parity picks the direction of a
    /// forced reverse.
    /// </summary>
    [HideInInspector]
    public int forceReverseTime = 0;

    MeshRenderer lightMeshRender;

    /// <summary>
    /// Direction flag for ping-pong paths; GuardCollider also flips it on wall contact.
    /// </summary>
    public bool isReverse = false;

    /// <summary>
    /// Path line instance, parented beside the guard and hidden until RealStart.
    /// </summary>
    GameObject guardianline;

	protected override void Awake ()
	{
        base.Awake();

        sRigidbody = GetComponent<Rigidbody>();

        // Seeds entry 0 with this guard's own property, so the indices line up with WayPointList,
        // whose entry 0 is added in Start.
        blockPropertyList = new List<LevelScriptObject.BlockProperty>();
        blockPropertyList.Add(blockProperty);

        animator = CandyUtils.FindGameObject(this.gameObject, "Guardian").GetComponent<Animator>();
        lightMeshRender = CandyUtils.FindGameObject(this.gameObject, "Light").GetComponent<MeshRenderer>();
	}

    /// <summary>
    /// 得到关卡
    /// </summary>
    void Start ()
    {
        if (!this.isActiveAndEnabled)
            return;

		// Waypoint objects are looked up under the guard's parent.
		GameObject rootGo = this.gameObject.transform.parent.gameObject;

        //添加第一个点
        WayPointList = new List<Vector3>();
        WayPointList.Add(transform.localPosition);

        int stepNo = 1;
        // Steps 1 to 99 are tried in order, and the search stops at the first missing name, so a
        // gap ends the path. Example: id 3, step 2 looks up "<type>_03_02".
        while (stepNo < 100)
        {
            //关卡中顺时针给轨迹赋值
            GameObject go = CandyUtils.FindGameObject(rootGo, string.Format("{0}_{1:00}_{2:00}",
                                                                    objectType.ToString(), id, stepNo));
            if (go == null)
                break;

            WayPointList.Add(go.transform.localPosition);
            blockPropertyList.Add(go.GetComponent<ObjectBase>().blockProperty);
            stepNo++;
        }

        loopType = blockProperty.loopType;
        // currentPointNo is still 0 here, so this makes point 1 the first target and point 0's
        // waitTime the initial wait.
        GetNextWayPoint();

        // Snaps to the first segment's heading so the smooth turn in Update starts with no error.
        transform.rotation = targetRotation;
        eulerAngle = transform.rotation.eulerAngles;

        needRotateAngle = Vector3.zero;
        toAngle = eulerAngle;

        //竖线
        SetWayLine();
	}

    public override void RealStart()
    {
        base.RealStart();

        if (guardianline)
        {
            // SetWayLine left the line hidden; it shows only once the level really starts.
            guardianline.SetActive(true);
        }
    }

    /// <summary>
    /// Update
    /// </summary>
	protected override void Update ()
	{
        // Any global or local stop state freezes the guard and sets the idle animation; stopTime
        // is not counted down meanwhile.
        if (!IsRealStart || Singleton<LevelManager>.Instance.isDie || IsPause || Singleton<LevelManager>.Instance.isSuccess || Singleton<LevelManager>.Instance.isPause || isGuardDie)
        {
            animator.SetBool("Move", false);
            return;
        }

        //如进入等待时间
        if (stopTime > 0)
        {
            animator.SetBool("Move", false);

            // The waypoint wait timer only runs while the level is active.
            stopTime -= Time.deltaTime;
            return;
        }

        animator.SetBool("Move", true);

        //连续转动
        float angle = transform.rotation.eulerAngles.y;
        // Signed yaw error to the target heading.
        float res = targetRotation.eulerAngles.y - angle;

        if (Mathf.Abs(res) < 0.01f)
        {
            res = 0;
        }

        // Wraps the error into [-180, 180] so the guard normally takes the shorter turn. Example:
        // target 10, current 350 gives -340, which wraps to 20.
        while (res < -180f)
        {
            res += 360f;
        }

        while (res > 180f)
        {
            res -= 360f;
        }

        // Near a half turn the shorter side is ambiguous, so rotationType decides. Example: res
        // 178 with AntiClockWise becomes -182 and turns the other way round.
        if (Mathf.Abs(res) > 175 && Mathf.Abs(res) < 185)
        {
            if (res > 0 && blockProperty.rotationType == LevelScriptObject.RotationType.AntiClockWise)
            {
                res -= 360;
            }
            else if(res < 0 && blockProperty.rotationType == LevelScriptObject.RotationType.ClockWise)
            {
                res += 360;
            }
        }

        // Each frame covers res*10*deltaTime of the remaining error, so the turn slows as it
        // closes; at 60 frames per second that is about one sixth per frame.
        angle += res * Time.deltaTime * 10;
        transform.rotation = Quaternion.Euler(0, angle, 0);
        
        // Arrival means within 0.08 units horizontally, and the next target is chosen in the same
        // frame.
        if (MoveTo(toPos, 5f, 0.08f, true))
        {
            GetNextWayPoint();
        }
	}

    /// <summary>
    /// 得到航向与下一个目标
    /// </summary>
    public void GetNextWayPoint()
    {
        // startPos is the point just reached, so this must run only at start or after reaching
        // currentPointNo.
        startPos = WayPointList[currentPointNo];
        int lastPointNo = currentPointNo;
        int toPointCount = WayPointList.Count;

        // A two-point path with a forced reverse switches to ping-pong for good, because loopType
        // keeps the new value.
        if (WayPointList.Count == 2 && isForceReverse)
        {
            loopType = LevelScriptObject.LoopType.Pingpong;
        }

        //寻往返
        if (loopType == LevelScriptObject.LoopType.Pingpong)
        {
            if (!isReverse)
                currentPointNo++;
            else
                currentPointNo--;

            // Example with 3 points going forward: index 2 becomes 3, so it turns back to 1 and
            // isReverse is set.
            if (currentPointNo >= toPointCount)
            {
                isReverse = true;
                currentPointNo = toPointCount - 2;
            }

            // Below the first point the index clamps to 0 and the guard heads forward again.
            if (currentPointNo < 0)
            {
                isReverse = false;
                currentPointNo = 0;
            }

            // Ping-pong reverses through isReverse alone, so any forced state is dropped here.
            isForceReverse = false;
            forceReverseTime = 0;
        }
        //环形
        else if (isForceReverse)
        {
            // An odd forceReverseTime steps back and an even one steps forward. Reaching either
            // end clamps the index and ends forced mode, after which the plain loop resumes
            // forward.
            if ((forceReverseTime % 2) != 0)
            {
                currentPointNo--;
                if (currentPointNo < 0)
                {
                    currentPointNo = 0;
                    isForceReverse = false;
                    forceReverseTime = 0;
                }
            }
            else
            {
                currentPointNo++;
                if (currentPointNo >= toPointCount)
                {
                    currentPointNo = toPointCount - 2;
                    isForceReverse = false;
                    forceReverseTime = 0;
                }
            }
        }
        else
        {
            // A plain loop wraps from the last point back to 0.
            currentPointNo++;

            if (currentPointNo >= toPointCount)
            {
                currentPointNo = 0;
            }
        }

        toPos = WayPointList[currentPointNo];
        // The wait belongs to the point being left, not the one targeted.
        stopTime = blockPropertyList[lastPointNo].waitTime;

        // Equal points would give a zero direction, so the previous heading is kept.
        if (toPos != startPos)
        {
            targetRotation = Quaternion.LookRotation(toPos - startPos);
        }
    }
    
    /// <summary>
    /// 从A位置移动到B位置
    /// </summary>
    /// <param name="destination"></param>
    /// <param name="acceleration"></param>
    /// <param name="stopDistance"></param>
    /// <param name="ignoreY">不考虑垂直距离</param>
    public bool MoveTo(Vector3 destination, float acceleration, float stopDistance, bool ignoreY)
    {
        // Waypoints are local to the level object, so the guard moves in its parent's space.
        Vector3 distance = destination - this.transform.localPosition;

        // Height is ignored only for the arrival test; MoveTowards still moves toward the full
        // destination.
        if (ignoreY)
        {
            distance.y = 0;
        }

        DistanceToTarget = distance.magnitude;

        if (DistanceToTarget <= stopDistance)
            return true;

        // MoveTowards never overshoots, and the step scales with LevelManager.SpeedScale. Example:
        // speed 3.5, SpeedScale 1 and deltaTime 0.02 move 0.07 units.
        this.transform.localPosition = Vector3.MoveTowards(transform.localPosition, destination, speed * Singleton<LevelManager>.Instance.SpeedScale * Time.deltaTime);
        return false;
    }

    /// <summary>
    /// 转向
    /// </summary>
    /// <param name="toAngle"></param>
    /// <param name="speed"></param>
    /// <param name="stopAngle"></param>
    public void RotateTo(Vector3 toAngle, float speed, float stopAngle)
    {
        // Only the y part of the Euler difference gates the turn, but MoveTowards steps all three
        // components. The value goes into DistanceToTarget, which MoveTo also writes.
        Vector3 distance = toAngle - transform.eulerAngles;
        DistanceToTarget = distance.y;

        if (Mathf.Abs(DistanceToTarget) > stopAngle)
        {
            transform.eulerAngles = Vector3.MoveTowards(transform.eulerAngles, toAngle, speed * Time.deltaTime);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Boom")
        {
            RaycastHit hitInfo;

            //射线检测炸弹与墙之间是否有其它对象
            if (Physics.Raycast(other.transform.position, transform.position - other.transform.position, out hitInfo, 30))
            {
                Debug.Log("hitInfo " + hitInfo.transform.name);

                // The guard dies only when the first thing hit on the ray from the bomb is this
                // guard; an object in between blocks it.
                if (hitInfo.transform == this.transform)
                {
                    Debug.Log("enemy boom die");
                    Die();
                    return;
                }
            }

            // Fallback: a guard within 1 unit of the bomb dies even if the ray was blocked.
            Collider[] hitColliders = Physics.OverlapSphere(other.transform.position, 1f);
            int i = 0;
            while (i < hitColliders.Length)
            {
                if (hitColliders[i].transform == this.transform)
                {
                    Debug.Log("enemy boom die");
                    Die();
                    return;
                }
                i++;
            } 
        }
        else if (other.gameObject.tag == "Spike")
        {
            Debug.Log("hitInfo " + other.gameObject.tag);
            Die();
        }
    }

    void OnCollisionEnter (Collision collision)
    {
        if (collision.gameObject.tag == "Wall")
        {
            // A solid wall contact forces a reverse without changing forceReverseTime, so a
            // looping path steps by its current parity.
            isForceReverse = true;
            GetNextWayPoint();

            Debug.Log("Guard OnCollisionEnter Wall");
        }
    }
    
    public void Die()
    {
        // Proceeds only when CandyUtils.CanClick accepts a key built from this object's hash code
        // with 0.5.
        if (CandyUtils.CanClick("die" + this.gameObject.GetHashCode(), 0.5f))
        {
            // Disabling every child collider keeps further trigger and collision callbacks from
            // repeating the death.
            Collider[] cols = this.gameObject.transform.GetComponentsInChildren<Collider>();
            foreach (var item in cols)
            {
                item.enabled = false;
            }

            StartCoroutine(LightOff());
            animator.SetBool("Move", false);
            animator.SetBool("Die", true);

            DestroyLine();

            // Waits 1 second, shrinks to zero over 0.5 seconds, then destroys the object; the null
            // check skips this if the object is already gone.
            Sequence mySequence = DOTween.Sequence();
            mySequence.AppendInterval(1);
            mySequence.Append(transform.DOScale(0f, 0.5f));
            mySequence.AppendCallback(() =>
            {
                if (this != null)
                {
                    Destroy(gameObject);
                }
            });

            // Stops Update from moving or animating the guard.
            isGuardDie = true;
        }
    }

    public IEnumerator LightOff()
    {
        // A property block changes the light color per renderer without creating a material
        // instance.
        MaterialPropertyBlock mpb = new MaterialPropertyBlock();

        float time = 0f;
        Color32 startColor = new Color32(170, 250, 255, 255);
        Color32 toColor = new Color32(170, 250, 255, 0);

        do
        {
            // The coroutine resumes after fixed steps, where Time.deltaTime is the fixed step, so
            // time reaches 1 after about a quarter second. Color.Lerp clamps t, so the last frame
            // is exactly toColor.
            time += Time.deltaTime * 4;
            Color mc = Color.Lerp(startColor, toColor, time);
            mpb.SetColor("_Color", mc);
            lightMeshRender.SetPropertyBlock(mpb);

            yield return new WaitForFixedUpdate();
        } while (time < 1);

        yield return null;
    }

    public IEnumerator LightNormal()
    {
        MaterialPropertyBlock mpb = new MaterialPropertyBlock();

        float time = 0f;
        // Same timing as LightOff, ending at the color LightOff starts from.
        Color32 startColor = new Color32(255, 0, 0, 255);
        Color32 toColor = new Color32(170, 250, 255, 255);

        do
        {
            time += Time.deltaTime * 4;
            Color mc = Color.Lerp(startColor, toColor, time);
            mpb.SetColor("_Color", mc);
            lightMeshRender.SetPropertyBlock(mpb);

            yield return new WaitForFixedUpdate();
        } while (time < 1);

        yield return null;
    }

    public IEnumerator LightRed()
    {
        MaterialPropertyBlock mpb = new MaterialPropertyBlock();

        float time = 0f;
        // Same timing as LightOff, from LightOff's start color to red.
        Color32 startColor = new Color32(170, 250, 255, 255);
        Color32 toColor = new Color32(255, 0, 0, 255);

        do
        {
            time += Time.deltaTime * 4;
            Color mc = Color.Lerp(startColor, toColor, time);
            mpb.SetColor("_Color", mc);
            lightMeshRender.SetPropertyBlock(mpb);

            yield return new WaitForFixedUpdate();
        } while (time < 1);

        yield return null;
    }

    /// <summary>
    /// 竖线
    /// </summary>
    void SetWayLine()
    {
        guardianline = Instantiate(Resources.Load<GameObject>("Entities/Prefabs/GuardianLine"));
        // Parented to the guard's parent, so the line shares the waypoints' local space.
        guardianline.transform.SetParent(transform.parent);

        GuardianLine guardinLine = guardianline.GetComponent<GuardianLine>();
        // Loop paths draw a closed line.
        guardinLine.SetLine(WayPointList, loopType == LevelScriptObject.LoopType.Loop);
        guardianline.transform.localPosition = new Vector3(0f, -0.4f, 0f);

        guardianline.SetActive(false);
    }

    public void DestroyLine()
    {
        if (guardianline)
        {
            Destroy(guardianline);
        }
    }

    /// <summary>
    /// The path line lives outside the guard's own hierarchy and is not destroyed with it, so it is
    /// removed here.
    /// </summary>
    public void OnDestroy()
    {
        DestroyLine();
    }
}
