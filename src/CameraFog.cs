/*
 * Feeds a colour and a distance into a post-processing material, turns on this camera's depth
 * texture, and sends every rendered image through that material.
 */
using UnityEngine;

public class CameraFog : MonoBehaviour
{
    public Material m;
    Camera mainCamera;

    public Color newColor;
    public float distance;
    void Start()
    {
        m.SetColor("_Color", newColor);
        m.SetFloat("_ChangeDis", distance);

        GetComponent<Camera>().depthTextureMode = DepthTextureMode.Depth;
    }

    void Update()
    {
        // In the editor only, inspector edits are pushed to the material every frame.
        if (Application.isEditor)
        {
            m.SetColor("_Color", newColor);
            m.SetFloat("_ChangeDis", distance);
        }
    }

    private void OnRenderImage(RenderTexture src, RenderTexture dest)
    {
        Graphics.Blit(src, dest, m);
    }
}
