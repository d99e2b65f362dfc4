/*
 * Drives a three-band vertical gradient on this object's MeshRenderer through a
 * MaterialPropertyBlock. The shader's colour and position properties are filled from the first
 * three keys of a chosen Gradient. InitColor applies gradient 0 at once. SetColor starts a
 * coroutine that blends toward another gradient over about one second and swaps the background
 * child for a random one. F10 steps through GradientArray, wrapping to 0.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class GradientImage : MonoBehaviour
{

    public float AnimationOffset = 1.0f;
    public float AnimationSpeed = 1.0f;

    /// <summary>
    /// Background children are named by number; ChangeBg passes 1 and this value as the bounds of
    /// the random draw.
    /// </summary>
    const int MAX_BGIMG_COUNT = 5;
    private GameObject currentImgBgGo;
    public int ColorIndex = 1;
    /// <summary>
    /// -1 means no background has been chosen yet.
    /// </summary>
    private int bgImgIndex = -1;

    public Gradient[] GradientArray;


    private MeshRenderer mMeshRender;
    /// <summary>
    /// One block is reused for every read and write, so none is allocated per frame.
    /// </summary>
    private MaterialPropertyBlock mpb;



    void Awake()
    {
        mMeshRender = gameObject.GetComponent<MeshRenderer>();
        mpb = new MaterialPropertyBlock();
    }
    void Start()
    {
        InitColor();
        InitBg();
    }

    void Update()
    {
        
        if (Input.GetKeyDown(KeyCode.F10))
        {
            ColorIndex += 1;
            if (ColorIndex >= GradientArray.Length)
            {
                ColorIndex = 0;
            }
            this.SetColor(ColorIndex);
        }
    }

    void OnEnable()
    {

    }

  


    void InitColor()
    {
        ColorIndex = 0;

        Debug.Log("curentColorIndex" + ColorIndex);
        // Each gradient needs at least three colour keys. Keys 0, 1 and 2 map to top, middle and
        // bottom, and their time values become the band positions.
        Gradient gradient = GradientArray[ColorIndex];
        GradientColorKey[] colors = gradient.colorKeys;

        // Reading the renderer's block first keeps any other properties already set on it.
        mMeshRender.GetPropertyBlock(mpb);

        Color currentTopColor = mpb.GetColor("_ColorTop");
        Color currentMidColor = mpb.GetColor("_ColorMid");
        Color currentBotColor = mpb.GetColor("_ColorBot");
        float currentStart = mpb.GetFloat("_Start");
        float currentMiddle = mpb.GetFloat("_Middle");
        float currentEnd = mpb.GetFloat("_End");

        float time = 0f;
        time += Time.deltaTime;
        Color newTopColor = Color.Lerp(currentTopColor, colors[0].color, time);
        Color newMidColor = Color.Lerp(currentMidColor, colors[1].color, time);
        Color newBotColor = Color.Lerp(currentBotColor, colors[2].color, time);
        float newStart = Mathf.Lerp(currentStart, colors[0].time, time);
        float newMiddle = Mathf.Lerp(currentMiddle, colors[1].time, time);
        float newEnd = Mathf.Lerp(currentEnd, colors[2].time, time);


        mpb.SetColor("_ColorTop", colors[0].color);
        mpb.SetColor("_ColorMid", colors[1].color);
        mpb.SetColor("_ColorBot", colors[2].color);
        mpb.SetFloat("_Start", colors[0].time);
        mpb.SetFloat("_Middle", colors[1].time);
        mpb.SetFloat("_End", colors[2].time);

        mMeshRender.SetPropertyBlock(mpb);
    }

    #region 工具方法

    public void SetColor(int colorNo)
    {
        // StartCoroutine runs the coroutine up to its first yield at once, and that part sets
        // ColorIndex to colorNo. After this method returns, ColorIndex equals colorNo.
        ColorIndex += 1;
        if (ColorIndex >= GradientArray.Length)
        {
            ColorIndex = 0;
        }

        StartCoroutine(ColorFadeToNext(colorNo));
        ChangeBg ();


    }
    //平滑颜色
    IEnumerator ColorFadeToNext(int colorNo)
    {
        ColorIndex = colorNo;

        Debug.Log("curentColorIndex" + ColorIndex);
        Gradient gradient = GradientArray[ColorIndex];
        GradientColorKey[] colors = gradient.colorKeys;

        yield return new WaitForFixedUpdate();

        mMeshRender.GetPropertyBlock(mpb);

        Color currentTopColor = mpb.GetColor("_ColorTop");
        Color currentMidColor = mpb.GetColor("_ColorMid");
        Color currentBotColor = mpb.GetColor("_ColorBot");
        float currentStart = mpb.GetFloat("_Start");
        float currentMiddle = mpb.GetFloat("_Middle");
        float currentEnd = mpb.GetFloat("_End");

        float time = 0f;

        do
        {
            // Lerp clamps t to 0..1, so the last step lands exactly on the target keys. If each
            // step adds 0.02, the loop writes 50 steps before time reaches 1.
            time += Time.deltaTime;
            Color newTopColor = Color.Lerp(currentTopColor, colors[0].color, time);
            Color newMidColor = Color.Lerp(currentMidColor, colors[1].color, time);
            Color newBotColor = Color.Lerp(currentBotColor, colors[2].color, time);
            float newStart = Mathf.Lerp(currentStart, colors[0].time, time);
            float newMiddle = Mathf.Lerp(currentMiddle, colors[1].time, time);
            float newEnd = Mathf.Lerp(currentEnd, colors[2].time, time);


            mpb.SetColor("_ColorTop", newTopColor); 
            mpb.SetColor("_ColorMid", newMidColor);
            mpb.SetColor("_ColorBot", newBotColor);
            mpb.SetFloat("_Start", newStart);
            mpb.SetFloat("_Middle", newMiddle);
            mpb.SetFloat("_End", newEnd);

            mMeshRender.SetPropertyBlock(mpb);
            // Steps are paced by fixed updates rather than by rendered frames.
            yield return new WaitForFixedUpdate();
        } while (time < 1f);

        yield return null;
    }

    void InitBg()
    {
     
    }

    void ChangeBg ()
    {
        // The outgoing background plays bgOut if it has an Animator and is hidden at once
        // otherwise; either way it is released.
        if (currentImgBgGo)
        {
            Animator mAnimator = currentImgBgGo.GetComponent<Animator>();
            if (mAnimator)
            {
                mAnimator.Play("bgOut");
            } else
            {
                currentImgBgGo.SetActive (false);
            }

            currentImgBgGo = null;
        }

        //随机产生一个背景
        bgImgIndex = CandyUtils.RandomIntNotRepeat (1, MAX_BGIMG_COUNT, new System.Collections.Generic.HashSet<int>() { bgImgIndex });
        Debug.Log("bgImgIndex" + bgImgIndex);
     

        currentImgBgGo=CandyUtils.FindGameObject(gameObject, bgImgIndex.ToString());
        // Turning the child off and then on restarts it even if it was already active, so its
        // Animator starts again from its default state.
        currentImgBgGo.SetActive(false);
        currentImgBgGo.SetActive(true);
    }

    #endregion
}
