/*
 * A spike trap. A Player entering the outer trigger is reported to LevelManager.SpikeTrigger.
 * StartShake plays the Trigger animation, StartSpikeUp and StartSpikeDown switch the collider on
 * spike01, and EndSpikeDown re-arms the trap.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 尖刺
/// </summary>
public class ItemSpike : ItemBase
{
    bool isTrigger = false;

    //碰撞器
    GameObject SpikeGo;
    BoxCollider triggerCollider;
    BoxCollider spikeCollider;

    float TriggerDelayTime = 0.5f;
    float UpTime = 0.5f;

    Animator animator;

    protected override void Awake()
    {
        base.Awake();

        SpikeGo = CandyUtils.FindGameObject(this.gameObject, "spike01");
        animator = this.gameObject.GetComponent<Animator>();

        triggerCollider = this.gameObject.GetComponent<BoxCollider>();
        spikeCollider = SpikeGo.GetComponent<BoxCollider>();
        // spike01's collider starts off, so nothing touches it before StartSpikeUp.
        spikeCollider.enabled = false;
    }

    public void StartShake()
    {
        // isTrigger and the disabled trigger collider keep repeated calls from restarting the
        // animation until EndSpikeDown resets both.
        if (!isTrigger)
        {
            isTrigger = true;
            triggerCollider.enabled = false;

            animator.SetTrigger("Trigger");
        }
    }

    public void StartSpikeUp()
    {
        spikeCollider.enabled = true;

        SampleSound2D.PlayEffect("Spike");
    }

    public void EndSpikeUp()
    {
    }

    public void StartSpikeDown()
    {
        spikeCollider.enabled = false;
    }

    public void EndSpikeDown()
    {
        triggerCollider.enabled = true;
        isTrigger = false;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            Singleton<LevelManager>.Instance.SpikeTrigger(this);
        }
    }
}
