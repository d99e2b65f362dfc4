/*
 * Sizes a canvas to its world camera: the canvas is scaled by Scale, and the orthographic size is
 * raised so that a MinWidth by MinHeight area fits. The canvas then fills the view in points. This
 * runs on Awake, in the editor too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CanvasScalerAdjust : MonoBehaviour {
    public float Scale = 0.01f;
    public float MinWidth = 768;
    public float MinHeight = 1280;

    void ResetCamera() {
        var mainCamera = this.GetComponent<Canvas>().worldCamera;
        this.transform.localScale = Vector3.one * Scale;


        var pointsPerUnit = mainCamera.ViewportToWorldPoint(new Vector2(1, 1)) - mainCamera.ViewportToWorldPoint(new Vector2(0, 0));
        // Gives the canvas points covered per unit of orthographic size. Size 5, aspect 0.5 and
        // Scale 0.01 turn a span of (5, 10) into (100, 200).
        pointsPerUnit /= mainCamera.orthographicSize * Scale;

        // The larger ratio wins so that both minimums fit: max(768/100, 1280/200) is 7.68, so the
        // final size is 768 by 1536 points.
        mainCamera.orthographicSize = Mathf.Max(MinWidth / pointsPerUnit.x, MinHeight / pointsPerUnit.y);


        pointsPerUnit = mainCamera.ViewportToWorldPoint(new Vector2(1, 1)) - mainCamera.ViewportToWorldPoint(new Vector2(0, 0));
        pointsPerUnit /= Scale;
        pointsPerUnit.x = (int)(pointsPerUnit.x + 0.5f);
        pointsPerUnit.y = (int)(pointsPerUnit.y + 0.5f);
        this.GetComponent<RectTransform>().sizeDelta = pointsPerUnit;
    }
    void Awake() {
        ResetCamera();
    }

}
