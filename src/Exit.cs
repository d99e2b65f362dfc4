/*
 * Level goal. Finish sets the animator's Finish flag and sends a heavy haptic pulse through
 * GameApplication.
 */
using UnityEngine;

/// <summary>
/// 到达终点
/// </summary>
public class Exit : ObjectBase
{
    Animator animator;

    protected override void Awake()
    {
        base.Awake();

        animator = this.gameObject.GetComponent<Animator>();
    }

	void Start ()
    {
        	
	}
	
    public void Finish()
    {
        animator.SetBool("Finish", true);

        GameApplication.Instance.TapticImpact(MTApplication.TapticImpactType.Heavy);
    }
}
