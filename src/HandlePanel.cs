/*
 * Turns drags on a floating on-screen joystick into a facing rotation and a 0-to-1 push strength.
 * UGUIDrag on the rocker reports pointer down, drag and drag end. Pointer down moves the
 * background, rocker and knob circle to the touch, and each drag recomputes the angle and distance
 * and raises OnMoveAngle and OnMoveInfo. Drag end or CancelTouch fades the images and tweens them
 * back to the position saved at Awake. canTouch follows the enabled state, and isTouch ignores
 * drag or end events that come without a prior press.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HandlePanel : EffectWidget
{
    public ED_1Param<Quaternion> OnMoveAngle;       // 角度
    public ED_Void OnMoveEnd;                       // 结束
    public ED_Void OnMoveStart;                     // 开始
    public ED_2Param<Quaternion, float> OnMoveInfo; // 角度和距离

    //表现  
    RectTransform tips;
    RectTransform Rect_BG_Rocker;
    RectTransform Rect_Rocker;
    RectTransform Rect_Circle;  //移动位置用的圆

    //坐标  
    Quaternion Player_Orientation;  //移动玩家朝向

    //component  
    private Image bgImage;
    private Image circleImage;

    //bool
    public bool haveMaxDistance = true;
    /// <summary>
    /// Radius in anchored units that limits how far the knob and background can separate and that
    /// normalizes the distance passed to OnMoveInfo.
    /// </summary>
    public float maxDistance = 150;

    //var
    private Vector2 savePos = Vector2.zero; //p_toush的位置坐标 
    float euler_y;
    Vector3 orientationEuler = Vector3.zero;

    bool canTouch;
    bool isTouch;   //点击了摇杆
    bool isDraging;

    private void OnEnable()
    {
        canTouch = true;
    }

    private void OnDisable()
    {
        canTouch = false;
        isTouch = false;
    }

    protected override void SuperOnAwake()
    {
        InitUI();
    }

    protected override void SuperOnStart()
    {

    }

    /// <summary>  
    /// 初始化UI  
    /// </summary>  
    void InitUI()
    {
        Rect_BG_Rocker = CandyUtils.FindComponent<RectTransform>(this.gameObject, "p_rocker");
        Rect_Rocker = CandyUtils.FindComponent<RectTransform>(this.gameObject, "rocker");

        UGUIDrag drag = CandyUtils.FindComponent<UGUIDrag>(this.gameObject, "rocker");
        drag.Event_PointerDown += OnRockerPointerDown;
        drag.Event_Draging += OnRockerDraging;
        drag.Event_DragEnd += OnRockerDragEnd;

        tips = CandyUtils.FindComponent<RectTransform>(this.gameObject, "tips");
        bgImage = Rect_BG_Rocker.GetComponent<Image>();

        Rect_Circle = CandyUtils.FindComponent<RectTransform>(this.gameObject, "sp_");      //摇杆显示
        circleImage = CandyUtils.FindComponent<Image>(this.gameObject, "sp_");
        // Resting position of the background, which the return tweens restore after each release
        // or cancel.
        savePos = Rect_BG_Rocker.anchoredPosition;      //保存位置
    }

    /// <summary>  
    /// 按下去  
    /// </summary>  
    void OnRockerPointerDown(RectTransform rect, Vector2 point)
    {
        if (!canTouch)
            return;

        // Pending return tweens are killed before repositioning, so they cannot pull the joystick
        // back toward savePos during the new touch.
        DOTween.Kill("CircleMove", false);
        DOTween.Kill("BGMove", false);

        Rect_BG_Rocker.anchoredPosition = point;
        Rect_Rocker.anchoredPosition = point;
        Rect_Circle.anchoredPosition = point;

        // Both images fade to 0.5 alpha over 0.2 seconds, and their ids let Hide cancel these
        // fades.
        DOTween.ToAlpha(() => bgImage.color, x => bgImage.color = x, 0.5f, 0.2f).SetId("bgImage");
        DOTween.ToAlpha(() => circleImage.color, x => circleImage.color = x, 0.5f, 0.2f).SetId("circleImage");

        OnMoveStart?.Invoke();

        isTouch = true;
    }

    /// <summary>  
    /// 拖动  
    /// </summary>  
    void OnRockerDraging(RectTransform rect, Vector2 point)
    {
        if (!canTouch)
            return;

        if (!isTouch)
            return;

        // The first drag event re-centres everything on the current point, so the angle is
        // measured from where the drag actually began.
        if (!isDraging)
        {
            Rect_BG_Rocker.anchoredPosition = point;
            Rect_Rocker.anchoredPosition = point;
            Rect_Circle.anchoredPosition = point;
            isDraging = true;
        }

        // The angle is taken from the background's up direction to the dragged rocker rect and
        // then shifted by 90 degrees to give the yaw of Player_Orientation.
        euler_y = UGUITools.GetAngleMin(Rect_BG_Rocker.anchoredPosition + Vector2.up,
            Rect_BG_Rocker.anchoredPosition, rect.anchoredPosition);
        orientationEuler.y = euler_y - 90;

        Player_Orientation = Quaternion.Euler(orientationEuler);

        OnMoveAngle?.Invoke(Player_Orientation);     //返回玩家角度

        Rect_Circle.anchoredPosition = point;
        // With haveMaxDistance set, the background is dragged along so it stays within maxDistance
        // of the finger; without it, the knob is clamped instead. For example, with maxDistance
        // 150, the background at (0,0) and the point at (300,0), the first case moves the
        // background to (150,0) and the second puts the knob at (150,0); both give a distance of
        // 1.
        if (haveMaxDistance && Vector2.Distance(Rect_BG_Rocker.anchoredPosition, point) > maxDistance)
        {
            Vector2 basePos = Rect_BG_Rocker.anchoredPosition;
            Rect_BG_Rocker.anchoredPosition = point - Vector2.ClampMagnitude(point - basePos, maxDistance);
        }
        if (!haveMaxDistance && Vector2.Distance(Rect_BG_Rocker.anchoredPosition, point) > maxDistance)
        {
            Rect_Circle.anchoredPosition = Rect_BG_Rocker.anchoredPosition + Vector2.ClampMagnitude(point - Rect_BG_Rocker.anchoredPosition, maxDistance);
        }
        // The distance is the knob separation divided by maxDistance, running from 0 at the centre
        // to 1 at the limit.
        float distance = Vector2.Distance(Rect_BG_Rocker.anchoredPosition, Rect_Circle.anchoredPosition) / maxDistance;
        OnMoveInfo?.Invoke(Player_Orientation, distance);    //返回角度和距离
    }

    void OnRockerDragEnd(RectTransform rect, Vector2 point)
    {
        if (!canTouch)
            return;

        if (!isTouch)
            return;

        isDraging = false;



        // The fades carry the ids Hide kills, so they cannot raise alpha after it.
        DOTween.ToAlpha(() => bgImage.color, x => bgImage.color = x, 0.3f, 0.2f).SetId("bgImage");
        DOTween.ToAlpha(() => circleImage.color, x => circleImage.color = x, 0.3f, 0.2f).SetId("circleImage");
        Rect_BG_Rocker.DOAnchorPos(savePos, 0.2f).SetId("BGMove");  //回归
        Rect_Circle.DOAnchorPos(savePos, 0.2f).SetId("BGMove");  //回归




        // isTouch is cleared before OnMoveEnd, so further drag events are ignored until the next
        // press.
        isTouch = false;
        OnMoveEnd?.Invoke();
    }

    /// <summary>
    /// 取消触摸
    /// </summary>
    public void CancelTouch()
    {
        // Performs the same reset as a drag end, but skips the canTouch and isTouch checks and
        // does not raise OnMoveEnd.
        isTouch = false;
        isDraging = false;

        DOTween.ToAlpha(() => bgImage.color, x => bgImage.color = x, 0.3f, 0.2f).SetId("bgImage");
        DOTween.ToAlpha(() => circleImage.color, x => circleImage.color = x, 0.3f, 0.2f)
            .SetId("circleImage");  //淡入淡出
        Rect_BG_Rocker.DOAnchorPos(savePos, 0.2f).SetId("BGMove");   //回归
        Rect_Circle.DOAnchorPos(savePos, 0.2f).SetId("CircleMove");   //回归
    }

    public void Hide()
    {
        // Hide only changes the colours to fully transparent white, and touch handling keeps
        // running.
        DOTween.Kill("bgImage");
        DOTween.Kill("circleImage");
        bgImage.color = new Color(1, 1, 1, 0);
        circleImage.color = new Color(1, 1, 1, 0);
    }

    public void Show()
    {
        // Show sets a fixed 0.2 alpha without killing tweens, so a fade that is still running can
        // change it afterward.
        bgImage.color = new Color(1, 1, 1, 0.2f);
        circleImage.color = new Color(1, 1, 1, 0.2f);
    }
}
