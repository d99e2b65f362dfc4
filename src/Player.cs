/*
 * Handles the player's contacts with the level, deciding death, pickups, teleports, cannon
 * launches and the exit, and passes each to the LevelManager singleton and the PlayerActor
 * component. Update keeps a newest-first history of positions so collected targets trail behind at
 * fixed spacing, and after success pulls them around the exit. A cannon runs PrepareShot, Shot,
 * then ShotEnd; while flying, enemy contact kills the guard instead of the player. Reborn grants
 * timed invincibility and restores the light of the guard that caused the death.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

public class Player : ObjectBase {
	private Rigidbody rb;

	Quaternion toRotate;
	private bool canTrans = true;
	private PlayerActor playerActor;
	/// <summary>
	/// Newest-first position history, only extended when the position changes; follower i reads
	/// entry (i+1)*separeteTime, so with 10 the first follower sits ten recorded moves behind.
	/// </summary>
	private List<Vector3> m_followPos;
	private List<Transform> m_followItems;
	private Vector3 prevPos;
	private Vector3 currentPos;
	private int separeteTime = 10;
	private int GetItemCount = 0;
	private GameObject TransParticleGo;
	private GameObject PlayerTailGo;
	private GameObject TrailGo;
	private TrailRenderer playerTrail;
	private TrailRenderer shootTrail;
	/// <summary>
	/// Cannon use has two phases: isStartShooting while seated (PrepareShot until Shot), then
	/// isShotting while flying (Shot until ShotEnd).
	/// </summary>
	[HideInInspector]public bool isStartShooting;
	private bool isShotting;
	private bool isTrans;
	private bool isInvincible;
	private GameObject mExitGo;
	private float invincibleTime = 3f;
	private Gradient backupColor;
	private GameObject navGo;
	private GameObject navCircle;
    public Animator mAnimator;

	private Transform realParent;
	/// <summary>
	/// Guard whose light caused the last death; Reborn restores its light and clears it.
	/// </summary>
	private Guard tempGuard;

    protected override void Awake () {
		base.Awake();
		rb = GetComponent<Rigidbody>();
		playerActor = GetComponent<PlayerActor>();

        // The hash code is the key that Start adds to ActorManager's dictionary and that OnDestroy
        // removes.
        playerActor._uid = this.gameObject.GetHashCode();
		TransParticleGo = CandyUtils.FindGameObject(gameObject, "TransParticle");
		PlayerTailGo = CandyUtils.FindGameObject(gameObject, "PlayerTail");
		TrailGo = CandyUtils.FindGameObject(gameObject, "Trail");
		playerTrail = TrailGo.GetComponent<TrailRenderer>();
		backupColor=playerTrail.colorGradient;
		shootTrail= CandyUtils.FindGameObject(gameObject, "ShootTrail").GetComponent<TrailRenderer>();
		m_followPos = new List<Vector3>();
		m_followItems = new List<Transform>();
		realParent = transform.parent;
		navGo = CandyUtils.FindGameObject(gameObject, "nav");
		navCircle = CandyUtils.FindGameObject(gameObject, "navCircle");
		navGo.SetActive(false);
        mAnimator = CandyUtils.FindGameObject(this.gameObject, "player").GetComponent<Animator>();
    }

    void Start() {
        Singleton<ActorManager>.Instance._actorDic.Add(playerActor._uid, playerActor);
        playerActor._isCanMoving = false;
        currentPos = prevPos = transform.position;
		// Prefilled with zeros so GetItem can index follower slots before any movement: 3 targets
		// with separeteTime 10 give 31 entries, covering slot 30 for the last target; Update never
		// shrinks the list.
		for (int i=0;i<Singleton<LevelManager>.Instance.allTargetList.Count * separeteTime+1; i++) {
			m_followPos.Add(Vector3.zero);
		}
	}

	public override void RealStart() {
		base.RealStart();
		playerActor.enabled = false;

		// Actor input stays off until this half-second drop from the spawn height to local y 0
		// completes.
		transform.DOLocalMoveY(0f, 0.5f).OnComplete(() => {
			playerActor.enabled = true;
		});
	}

	private void OnDestroy()
	{
		if (!Singleton<ActorManager>.applicationIsQuitting)
		{
			Singleton<ActorManager>.Instance._actorDic.Remove(playerActor._uid);
		}
	}

	/// <summary>
	/// During a shot, an enemy's parent Guard dies and a wall ends the shot; otherwise touching an
	/// enemy kills the player.
	/// </summary>
	void OnCollisionEnter(Collision collision) {
		if (isShotting)
		{
			if (collision.gameObject.tag == "Enemy")
			{
				collision.transform.parent.GetComponent<Guard>().Die();
			}

			if (collision.gameObject.tag == "Wall")
			{
				Debug.Log("player hit wall  collider");
				ShotEnd();
			}
		}
		else
		{
			if (collision.gameObject.tag == "Enemy")
			{
				Debug.Log("enemy light die");
				Die();
			}
		}

	}

	private int count=0;
	void OnTriggerEnter(Collider other) {
		// Ignored before RealStart, while the level is paused, and while seated in a cannon.
		if (!IsRealStart  || Singleton<LevelManager>.Instance.isPause||isStartShooting) {
			return;
		}
		
		if (isShotting)
		{
			if (other.gameObject.tag=="Enemy")
			{
				other.transform.parent.GetComponent<Guard>().Die();
				var effectDeadGuard = CandyUtils.InstantiatePrefab("Effect/PlayKillGuardParticle", other.gameObject.transform.parent.gameObject);
				effectDeadGuard.transform.position = other.transform.position;
				SampleSound2D.PlayEffect("hit");
				GameApplication.Instance.TapticImpact(MTApplication.TapticImpactType.Light);
				//clock slow
				Time.timeScale = 0.5f;
				var seq = DOTween.Sequence();
				seq.AppendInterval(0.3f);
				seq.AppendCallback(() => { Time.timeScale = 1f; });
				// SetUpdate(true) runs the sequence on unscaled time, so normal speed returns
				// after 0.3 real seconds even though time runs at half speed.
				seq.SetUpdate(true);
			}
			if (other.gameObject.tag == "Wall")
			{
				ShotEnd();
			}
		}
		else
		{
			// A guard light kills only with line of sight: a ray of up to 30 units from the light
			// toward the player must hit the player first; otherwise an overlap sphere of radius 1
			// at the light catches a player standing right at it.
			if (other.gameObject.tag == "EnemyLight" && !isInvincible && !isTrans)
			{
				RaycastHit hitInfo;

				if (Physics.Raycast(other.transform.position, transform.position - other.transform.position, out hitInfo, 30))
				{
					if (hitInfo.transform == transform)
					{
						tempGuard = other.transform.parent.GetComponent<Guard>();
						StartCoroutine(tempGuard.LightRed());
						Die();
						return;
					}
				}

				Collider[] colliders = Physics.OverlapSphere(other.transform.position, 1f);

				foreach (Collider col in colliders)
				{
					if (col.transform == transform)
					{
						tempGuard = other.transform.parent.GetComponent<Guard>();
						StartCoroutine(tempGuard.LightRed());
						Die();
						break;
					}
				}

			}

			// Explosions use the same ray-then-sphere test but turn no guard light red.
			if (other.gameObject.tag == "Boom")
			{
				RaycastHit hitInfo;

				if (Physics.Raycast(other.transform.position, transform.position - other.transform.position, out hitInfo, 30))
				{
					Debug.Log("hitInfo " + hitInfo.transform.name);
					if (hitInfo.transform == transform)
					{
						Debug.Log("hitInfo " + hitInfo.transform.name);
						Die();
						return;
					}
				}

				Collider[] colliders = Physics.OverlapSphere(other.transform.position, 1f);

				foreach (Collider col in colliders)
				{
					if (col.transform == transform)
					{
						Debug.Log("hitInfo " + col.transform.name);
						Die();
						break;
					}
				}

			}

			if (other.gameObject.tag == "Spike")
			{
				Debug.Log("hitInfo " + other.gameObject.tag);
				Die();
			}

		}

		// Exit and teleport triggers apply whether or not the player is flying, ending any shot
		// first; mExitGo is kept for the Success animations.
		if (other.gameObject.tag == "Exit") {
			if (isShotting)
			{
				ShotEnd();
			}
			mExitGo = other.gameObject;
			Singleton<LevelManager>.Instance.Success();

		} else if (other.gameObject.tag == "Trans") {
			if (isShotting)
			{
				ShotEnd();
			}
			// Teleports alternate: an entry while canTrans is set calls LevelManager.Trans and
			// clears it, and the next Trans entry only sets it again, without teleporting.
			if (canTrans)
			{
				Singleton<LevelManager>.Instance.Trans(other.gameObject.GetComponent<ItemTrans>(), transform);
				canTrans = false;
			}
			else
			{
				canTrans = true;
			}
		}

		if (other.gameObject.tag == "Cannon" && !isStartShooting)
        {
			PrepareShot(other.gameObject.GetComponent<ItemCannon>());
        }
    }
    
	void OnTriggerStay(Collider other)
	{
		// Enter fires once, so Stay repeats the light test each physics step; a player still lit
		// when invincibility or a teleport ends is caught then.
		if (Singleton<LevelManager>.Instance.isDie || Singleton<LevelManager>.Instance.isSuccess || Singleton<LevelManager>.Instance.isPause||isInvincible||isStartShooting||isTrans)
		{
			return;
		}
		if (!isShotting)
		{
			if (other.gameObject.tag == "EnemyLight")
			{
				RaycastHit hitInfo;

				if (Physics.Raycast(other.transform.position, transform.position - other.transform.position, out hitInfo, 30))
				{
					if (hitInfo.transform == transform)
					{
						tempGuard = other.transform.parent.GetComponent<Guard>();
						StartCoroutine(tempGuard.LightRed());
						Die();
						return;
					}
				}
				
				Collider[] colliders = Physics.OverlapSphere(other.transform.position, 1f);

				foreach (Collider col in colliders)
				{
					if (col.transform == transform)
					{
						tempGuard = other.transform.parent.GetComponent<Guard>();
						StartCoroutine(tempGuard.LightRed());
						Die();
						return;
					}
				}
			
			}
		}
			
	}

	void Die() {
		// Collision, Enter and Stay can all reach Die. Each call must pass CandyUtils.CanClick
		// with key Die and 0.5 and must not be invincible; only then do the level and actor switch
		// to death and touch input get cancelled and hidden.
		if (!CandyUtils.CanClick("Die", 0.5f)) {
			return;

		}
		if (isInvincible)
		{
			return;
		}
		Singleton<LevelManager>.Instance.Die();
		playerActor.TransState(ActorStateType.Die);
		playerActor.sHandlePanel.CancelTouch();
		playerActor.sHandlePanel.Hide();
	}

	/// <summary>
	/// Reverses Die: the actor is reborn, timed invincibility starts, the guard light that killed
	/// the player is restored, and the touch panel returns.
	/// </summary>
	public void Reborn() {
		if (!CandyUtils.CanClick("Reborn", 0.5f)) {
			return;

		}
		playerActor.TransState(ActorStateType.Reborn);
		Invincible();
		if (tempGuard)
		{
			StartCoroutine(tempGuard.LightNormal());
			tempGuard = null;
		}
		playerActor.sHandlePanel.Show();
	}

	public void StartTrans(Color color) {
		TransParticleGo.SetActive(true);
		TransParticleGo.GetComponent<ParticleSystem>().Play();
		var main = TransParticleGo.GetComponent<ParticleSystem>().main;
		main.startColor = color;
		PlayerTailGo.SetActive(false);
		TrailGo.SetActive(false);
		// While isTrans is set, guard lights cannot kill the player in Enter or Stay.
		isTrans = true;
	}

	public void EndTrans() {
		TransParticleGo.GetComponent<ParticleSystem>().Stop();
		PlayerTailGo.SetActive(true);
		TrailGo.SetActive(true);
		// Clearing drops trail points from before the jump, so no streak spans the teleport.
		TrailGo.GetComponent<TrailRenderer>().Clear();
		isTrans = false;
	}

	/// <summary>
	/// Needs mExitGo, which only the Exit trigger sets; LevelFinish runs half a second later, gated
	/// by CanClick with key Success.
	/// </summary>
	public void Success() {
		playerActor.TransState(ActorStateType.Success);
		//下庭战斗结束.
		var seq = DOTween.Sequence();
		seq.AppendInterval(0.5f);
		seq.AppendCallback(() => {
			if (!CandyUtils.CanClick("Success", 0.5f)) {
				return;

			}
			Singleton<LevelManager>.Instance.LevelFinish();
		});
		for (var i = 0; i < m_followItems.Count; i++) {
			// Followers land on a ring of radius 3, 3 units above the exit; angle uses integer
			// division, e.g. 4 followers get 0, 90, 180 and 270 degrees.
			var angle = 360 / m_followItems.Count * i;
			Vector3 normalPos = new Vector3(Mathf.Cos(angle * Mathf.Deg2Rad) * 3, 3, Mathf.Sin(angle * Mathf.Deg2Rad) * 3);
			var toPos = mExitGo.transform.position + normalPos;
			m_followItems[i].transform.DOJump(toPos, 2, 1, 0.8f);
		}
		navGo.SetActive(false);
	}

	// 庭外.
	public void SuccessLeave() {
		playerActor.TransState(ActorStateType.SuccessLeave);
		for (var i = 0; i < m_followItems.Count; i++) {
			var pos = m_followItems[i].position - mExitGo.transform.position;
			var startScale = m_followItems[i].localScale.x - 0.1f;
			m_followItems[i].transform.DOScale(Vector3.zero, 0.5f);
		}
	}

	// 吃到普通的一个星球.
	public void GetItem(Vector3 startPos) {
		GetItemCount++;
		var followGo = CandyUtils.InstantiatePrefab("Entities/Prefabs/TargetFollow", gameObject);
		// The slot is read before the new follower is added: the first follower starts at entry 0,
		// the latest position, and the second at entry 10.
		followGo.transform.position = m_followPos[m_followItems.Count * separeteTime];
		var item = CandyUtils.FindGameObject(followGo, "TargetFollowItem");
		item.transform.position = startPos;
		// The inner item jumps from the pickup position to its follower's origin while shrinking
		// to half size.
		item.transform.DOLocalJump(Vector3.zero, Random.Range(2, 5), 1, 0.5f);
		item.transform.DOScale(Vector3.one * 0.5f, .5f);
		m_followItems.Add(followGo.transform);
		if (CandyUtils.CanClick("GetItemAnima",0.3f))
        {
            mAnimator.SetTrigger("Get");
        }
    }

	protected override void Update () {
		base.Update();
		if (IsRealStart&&!Singleton<LevelManager>.Instance.isDie&&!Singleton<LevelManager>.Instance.isSuccess&&!Singleton<LevelManager>.Instance.isSuccessOut) {
			count++;
			currentPos = transform.position;
			// The history cap grows with pickups: 0 items give 10, 2 items give 30.
			int maxLength = Mathf.Max(5, (GetItemCount + 1) * separeteTime);
			
			// Below the cap a changed position is prepended and the list grows; otherwise the
			// oldest entry is dropped so the length holds.
			if (currentPos != prevPos && m_followPos.Count <= maxLength)
			{
				m_followPos.Insert(0, currentPos);
				prevPos = currentPos;
			}else if(prevPos!=currentPos)
			{
				m_followPos.Insert(0, currentPos);
				m_followPos.RemoveAt(m_followPos.Count - 1);
				prevPos = currentPos;
			}

			// While teleporting or in a cannon, every entry becomes the current position, so
			// followers gather on the player instead of tracing the jump.
			if (Singleton<LevelManager>.Instance.isTrans || isStartShooting || isShotting)
			{
				for (int i = 0; i < m_followPos.Count; i++) {
					m_followPos[i] = currentPos;
				}
			}

			for (int i = 0; i < m_followItems.Count; i++) {
				// Followers whose slot lies past the end of the history keep their last position.
				if (m_followPos.Count <= (i + 1) * separeteTime) {
					break;
				}
				m_followItems[i].position = m_followPos[(i + 1) * separeteTime];
			}
		}

		
		// After success, followers are pulled toward the exit in steps set by squared distance
		// (above 3.5 by 0.06, above 3 by 0.04, above 2.5 by 0.03, otherwise not at all) and orbit
		// its up axis by -3 degrees each frame.
		if (Singleton<LevelManager>.Instance.isSuccess && !Singleton<LevelManager>.Instance.isSuccessOut) {
			for (var i = 0; i < m_followItems.Count; i++) {
				var mPos = m_followItems[i].position - mExitGo.transform.position;
				if (mPos.sqrMagnitude > 3.5f) {
					m_followItems[i].position -= mPos.normalized * 0.06f;
				} else if (mPos.sqrMagnitude > 3f) {
					m_followItems[i].position -= mPos.normalized * 0.04f;
				}
				else if(mPos.sqrMagnitude>2.5f)
				{
					m_followItems[i].position -= mPos.normalized * 0.03f;
				}
				m_followItems[i].RotateAround(mExitGo.transform.position, mExitGo.transform.up, -3f);
			}
		}

	}

	public void Invincible()
	{
		// Repeated calls while invincible return here, so only one UnInvincible is pending.
		if (isInvincible)
		{
			return;
		}
		isInvincible = true;

		CandyUtils.FindGameObject(gameObject, "PlayerShell").SetActive(true);
		// Invincibility lasts invincibleTime, 3 s; PlayerShell shows while it lasts.
		Invoke("UnInvincible", invincibleTime);
	}

	public void UnInvincible()
	{
		isInvincible = false;
		CandyUtils.FindGameObject(gameObject, "PlayerShell").SetActive(false);
	}

	public void PrepareShot(ItemCannon cannon)
    {
		// Input and movement stop, and the player is seated on the cannon's playerPos child with
		// its local transform reset and its trail switched to the shoot colours.
		isStartShooting = true;
		isShotting = false;
		playerActor.sHandlePanel.CancelTouch();
		navGo.SetActive(false);
		playerActor.sHandlePanel.gameObject.SetActive(false);
		playerActor.StopMove();
		playerActor.isShotting = false;
		playerActor.TransState(ActorStateType.Cannon);
		mCannon = cannon;
		GameObject pPos = CandyUtils.FindGameObject(cannon.gameObject, "playerPos");
		gameObject.transform.SetParent(pPos.transform);
		playerActor.PlayerAnger = mCannon.gameObject.transform.rotation;
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.transform.localRotation = Quaternion.identity;
		gameObject.transform.localScale = Vector3.one;

        cannon.TriggerCannon(this);
        
		playerTrail.colorGradient = shootTrail.colorGradient;

    }



	public void Shot()
	{
		isStartShooting = false;
		isShotting = true;
		// Local position is zeroed at the seat before SetParent, which keeps world position by
		// default, so the flight starts from the seat, facing the cannon's rotation.
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.transform.SetParent(realParent);

        gameObject.transform.localScale = Vector3.one;
		gameObject.transform.localRotation = Quaternion.identity;
		playerActor.PlayerAnger = mCannon.gameObject.transform.rotation;
		gameObject.transform.rotation = mCannon.gameObject.transform.rotation;
		playerActor.isShotting = true;
	}
	
	ItemCannon mCannon;
	public void ShotEnd()
	{
		// Ignored while still seated; otherwise input returns and the actor goes to Success if the
		// level was already won mid-flight, else Idle.
		if (isStartShooting)
		{
			return;
		}
		playerActor.sHandlePanel.gameObject.SetActive(true);
		playerActor.isShotting = false;
		isShotting = false;
		if (Singleton<LevelManager>.Instance.isSuccess)
		{
			playerActor.TransState(ActorStateType.Success);

		}
		else
		{
			playerActor.TransState(ActorStateType.Idle);
		}

		playerTrail.colorGradient = backupColor;
    }
}
