/*
 * Colours a renderer through a MaterialPropertyBlock, so no material instance is made for each
 * object.
 */
using UnityEngine;

public class CubeColor : MonoBehaviour {

    public Color color;

    MeshRenderer render;
	
	
    void Awake () {
        render = this.gameObject.GetComponent<MeshRenderer>();

        MaterialPropertyBlock block = new MaterialPropertyBlock();
        // Awake always starts red; the color field is not read.
        block.SetColor("_Color", Color.red);
        render.SetPropertyBlock(block);
    }
    /// <summary>
    /// Relies on Awake having set render first.
    /// </summary>
    public void SetColor(Color color) {
        MaterialPropertyBlock block = new MaterialPropertyBlock();
        block.SetColor("_Color", color);
        render.SetPropertyBlock(block);
    }
}
