/*
 * A floor switch. Start finds the child "button"+id, shows it, caches its renderer and the
 * animator, and takes the initial state from blockProperty. TriggerSwitch flips the state and
 * plays Trigger@On or Trigger@Off with a sound and a light haptic. ButtonOn and ButtonOff swap the
 * button's texture by editing _MainTex_ST on material index 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 触发器
/// </summary>
public class ItemTrigger : ItemTriggerBase
{
    Animator animator;
    MeshRenderer mMeshRender;
    GameObject buttonGo;

    MaterialPropertyBlock mpb;

    bool isTriggerOn;

    /// <summary>
    /// The empty override means ObjectBase.Awake is not run for this type.
    /// </summary>
    protected override void Awake()
    {
       
    }

	void Start ()
    {
        buttonGo = CandyUtils.FindGameObject(this.gameObject, "button" + id);
        buttonGo.SetActive(true);

        mMeshRender = buttonGo.GetComponent<MeshRenderer>();
        mpb = new MaterialPropertyBlock();
        animator = GetComponent<Animator>();
        isTriggerOn = blockProperty.isTriggerOn;
	}

    /// <summary>
    /// 开关
    /// </summary>
    public void TriggerSwitch()
    {
        isTriggerOn = !isTriggerOn;
        TriggerAnimation(isTriggerOn);

        SampleSound2D.PlayEffect("Switch");

        GameApplication.Instance.TapticImpact(MTApplication.TapticImpactType.Light);
    }

    void TriggerAnimation(bool isTriggerOn)
    {
        if (isTriggerOn)
        {
            animator.Play("Trigger@On");

        }
        else
        {
            animator.Play("Trigger@Off");
        }
    }

    IEnumerator SetColorByIndex()
    {
        yield return new WaitForEndOfFrame();

        int index = this.id;

        yield return null;
    }

    public void ChangeButton(bool state)
    {
        // Reading the current block first keeps the other properties on material 1; only the
        // tiling and offset change.
        mMeshRender.GetPropertyBlock(mpb, 1);

        if (state)
        {
            // An x tiling of 0.5 shows half the texture; an x offset of 0.5 picks the right half
            // for on, and 0 the left half for off.
            mpb.SetVector("_MainTex_ST", new Vector4(0.5f, 1, 0.5f, 0));
            mMeshRender.SetPropertyBlock(mpb, 1);
        }
        else
        {
            mpb.SetVector("_MainTex_ST", new Vector4(0.5f, 1, 0, 0));
            mMeshRender.SetPropertyBlock(mpb, 1);
        }
    }

    public void ButtonOn()
    {
        ChangeButton(true);
    }

    public void ButtonOff()
    {
        ChangeButton(false);
    }
}
