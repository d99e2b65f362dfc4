/*
 * A cannon that fires the player. TriggerCannon turns off the collider, stores the player and
 * fires the Shot animator trigger. Shot calls the stored player's Shot, shows the particle and
 * plays sound and a light haptic, and ShotEnd turns the collider back on.
 */
using UnityEngine;

/// <summary>
/// 大炮
/// </summary>
public class ItemCannon : ItemBase
{
    float mRotationY;
    Player mPlayer;
    Animator animator;
    Collider cannonCollider;
    GameObject shootparticleGo;

    protected override void Awake()
    {
        base.Awake();

        animator = this.gameObject.GetComponent<Animator>();
        cannonCollider = this.gameObject.GetComponent<CapsuleCollider>();
        shootparticleGo = CandyUtils.FindGameObject(this.gameObject, "shootparticle");
    }

    void Start ()
    {
        	
	}
	
    public void SetDirection(float rotationY)
    {
        transform.eulerAngles = new Vector3(0, rotationY, 0);
    }

    public void TriggerCannon(Player player)
    {
        // The collider stays off until ShotEnd, so the cannon cannot be triggered again mid-shot.
        cannonCollider.enabled = false;
        mPlayer = player;

        animator.SetTrigger("Shot");
    }

    /// <summary>
    /// 射击
    /// </summary>
    void Shot()
    {
        mPlayer.Shot();
        shootparticleGo.SetActive(true);

        SampleSound2D.PlayEffect("Cannon");

        GameApplication.Instance.TapticImpact(MTApplication.TapticImpactType.Light);
    }

    void ShotEnd()
    {
        cannonCollider.enabled = true;
    }
}
