/*
 * A wall that rises and sinks with its trigger state. Start reads isTriggerOn from blockProperty.
 * When it is off, Start puts the Wall child at y -1.5 and hides Shadow, then tints the wall and
 * three circles by id. TriggerWall flips the state and tweens the wall one unit down or up over
 * half a second, hiding or showing the shadow with it.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 触珠墙
/// </summary>
public class ItemTriggerWall : ItemBase
{
    bool isTriggerOn;

    GameObject wallGo;
    Transform wallTrans;
    GameObject shadowGo;

	void Start ()
    {
        isTriggerOn = blockProperty.isTriggerOn;
        wallGo = CandyUtils.FindGameObject(this.gameObject, "Wall");
        shadowGo = CandyUtils.FindGameObject(this.gameObject, "Shadow");

        wallTrans = wallGo.transform;

        if (!isTriggerOn)
        {
            // The off height is set at once, without a tween, so the level starts with the wall
            // already lowered.
            Vector3 v = wallTrans.localPosition;
            v.y = -1.5f;
            wallTrans.localPosition = v;
            shadowGo.SetActive(false);
        }

        SetColorByIndex(id);
	}
	
    public void TriggerWall()
    {
        Vector3 v = wallTrans.localPosition;

        // The target is relative to the wall's current height. Example: starting off at -1.5, the
        // first toggle raises it to -0.5. A toggle during a running tween counts from the mid-move
        // height.
        if (isTriggerOn)
        {
            v.y -= 1;
            shadowGo.SetActive(false);
        }
        else
        {
            v.y += 1;
            shadowGo.SetActive(true);
        }

        isTriggerOn = !isTriggerOn;

        // DOTween's DOLocalMoveY moves only the local y, leaving x and z unchanged.
        wallTrans.DOLocalMoveY(v.y, 0.5f);
    }

    void SetColorByIndex(int index)
    {
        // The two blocks alternate: b1 goes on Wall and circle2, and b2 on circle1 and circle3. An
        // id outside 1 to 4 leaves both empty, so the renderers keep their material colors.
        MaterialPropertyBlock b1 = new MaterialPropertyBlock();
        MaterialPropertyBlock b2 = new MaterialPropertyBlock();

        if (index == 1)
        {
            b1.SetColor("_MainColor", new Color32(25, 132, 148, 255));
            b2.SetColor("_MainColor", new Color32(68, 198, 217, 255));

        }
        else if (index == 2)
        {
            b1.SetColor("_MainColor", new Color32(181, 126, 32, 255));
            b2.SetColor("_MainColor", new Color32(239, 214, 74, 255));
        }
        else if (index == 3)
        {
            b1.SetColor("_MainColor", new Color32(120, 166, 46, 255));
            b2.SetColor("_MainColor", new Color32(202, 233, 92, 255));
        }
        else if (index == 4)
        {
            b1.SetColor("_MainColor", new Color32(46, 166, 122, 255));
            b2.SetColor("_MainColor", new Color32(78, 235, 174, 255));
        }

        MeshRenderer wallRenderer = CandyUtils.FindGameObject(this.gameObject, "Wall").GetComponent<MeshRenderer>();
        MeshRenderer circle1Renderer = CandyUtils.FindGameObject(this.gameObject, "circle1").GetComponent<MeshRenderer>();
        MeshRenderer circle2Renderer = CandyUtils.FindGameObject(this.gameObject, "circle2").GetComponent<MeshRenderer>();
        MeshRenderer circle3Renderer = CandyUtils.FindGameObject(this.gameObject, "circle3").GetComponent<MeshRenderer>();

        wallRenderer.SetPropertyBlock(b1);
        circle1Renderer.SetPropertyBlock(b2);
        circle2Renderer.SetPropertyBlock(b1);
        circle3Renderer.SetPropertyBlock(b2);
    }
}
