/*
 * Plays a sprite-sheet animation by moving the renderer material's mainTextureOffset across a grid
 * of sheet_width by sheet_height frames at FPS. Play rewinds to the first frame and loads the loop
 * count. Update advances one frame per FPSStep of elapsed time. When Loop is not -1, it stops
 * after that many full passes and can then hide the object and destroy it or its parent. Init, run
 * from Start, derives the frame step and cell sizes.
 */
using UnityEngine;
using com.brabenor.tool;
using DG.Tweening;
using Combat;

public class PlayAnimationBySheet : MonoBehaviour
{
    [SerializeField]
    private int FPS = 30;                  //播放帧率
    [SerializeField]
    private int Loop = -1;                 //设置播放此次数，-1为无限循环
    private float FPSStep = 1;             //计算每次播放的时间
    [SerializeField]
    private bool IsDestroy = true;        //播放完是否删除

    [SerializeField]
    private int sheet_width;              //图片宽度个数
    [SerializeField]
    private int sheet_height;              //图片高度个数

    [SerializeField]
    private bool isHaveParent = false;            //Destroy物体的时候 是否多层一个parent。 

    [SerializeField]
    private bool playOnEnable = true;     //是否enable就开始播放

    [SerializeField]
    private bool hideOnOver = true;       //播放完就隐藏

    private int w_index = 0;               //横向播放帧
    private int h_index = 0;               //纵向播放帧
    private float x_offset = 0;            //横向偏移量
    private float y_offset = 0;            //纵向偏移量
    private int CurrentLoopCount = 0;      //当先计数次数

    private bool isPlay = false;           //是否在播放
    private float TimeElapsed;             //计时器

    void Start()
    {
        Init();
    }

    protected virtual void Init()
    {
        // An FPS of 0 makes FPSStep infinite, so Update never advances a frame.
        FPSStep = (float)1 / FPS;
        x_offset = (float)1 / sheet_width;
        y_offset = (float)1 / sheet_height;
        RenderFrameTexture();
    }

    void Update()
    {
        if (isPlay)
        {
            TimeElapsed += Time.deltaTime;
            // Catches up on long frames: at 30 FPS the step is about 0.033, so a 0.1 second delta
            // renders three frames.
            while (TimeElapsed >= FPSStep)
            {
                TimeElapsed -= FPSStep;
                RenderFrameTexture();
            }
            // CurrentLoopCount drops by one on each full pass of the sheet; with Loop 1 it reaches
            // 0 after the first pass and playback stops.
            if (CurrentLoopCount <= 0 && Loop != -1)
            {
                isPlay = false;

                if (hideOnOver)
                {
                    gameObject.SetActiveRecursively(false);

                }
                if (IsDestroy)
                {
                    GameObject go = gameObject;
                    if (isHaveParent)
                    {
                        // With isHaveParent set, the parent object is destroyed instead, taking
                        // this object with it.
                        go = gameObject.transform.parent.gameObject;
                    }
                    if (go != null)
                        Destroy(go);
                }
            }
        }
    }

    protected void RenderFrameTexture()
    {
        if (sheet_width > 0 && sheet_height > 0)
        {
            // Rows are counted from the top because texture v runs upward; on a 4 by 2 sheet, row
            // 0 maps to y 0.5 and row 1 maps to y 0.
            this.GetComponent<Renderer>().material.mainTextureOffset = new Vector2(w_index * x_offset, 1 - (h_index + 1) * y_offset);

            w_index++;
            if (w_index >= sheet_width)
            {
                h_index++;
                w_index = 0;
            }
            // Wrapping past the last row counts as one completed loop.
            if (h_index >= sheet_height)
            {
                h_index = 0;
                CurrentLoopCount--;
            }
        }
    }

    public bool IsPlay()
    {
        return isPlay;
    }

    public void Play()
    {
        // Ignored while already playing, so re-enabling does not restart a running animation.
        if (isPlay) return;
        isPlay = true;
        w_index = 0;
        h_index = 0;
        CurrentLoopCount = Loop;
    }

    public void OnEnable()
    {
        if (playOnEnable)
        {
            Play();
        }
    }

    private void OnDestroy()
    {

    }
}
