// Stand-in for the NGUI library's widgets (UIWidget, UILabel, UISprite, UITexture, UIInput,
// UIToggle, UIButton, UIPopupList, UIAtlas, UIFont, ...). They hold their state and draw nothing.
// A click is what NGUI does: SendMessage("OnClick") on an active object, which UIButton, UIToggle
// and UIEventListener answer. Compiled with the project, as NGUI is source in a Unity project.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class NGUIText
{
    public enum Alignment
    {
        Automatic,
        Left,
        Center,
        Right,
        Justified
    }
}

public class UIRect : MonoBehaviour
{
    public virtual float alpha { get; set; } = 1f;
}

public class UIWidget : UIRect
{
    public enum Pivot
    {
        TopLeft,
        Top,
        TopRight,
        Left,
        Center,
        Right,
        BottomLeft,
        Bottom,
        BottomRight
    }

    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;
    [SerializeField] protected int mDepth;
    [SerializeField] protected Pivot mPivot = Pivot.Center;

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    public override float alpha
    {
        get { return mColor.a; }
        set { mColor.a = value; }
    }

    public int width
    {
        get { return mWidth; }
        set { mWidth = value; }
    }

    public int height
    {
        get { return mHeight; }
        set { mHeight = value; }
    }

    public Vector2 localSize
    {
        get { return new Vector2(mWidth, mHeight); }
    }

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }

    public Pivot pivot
    {
        get { return mPivot; }
        set { mPivot = value; }
    }

    public virtual Texture mainTexture { get; set; }

    /// <summary>
    /// Empty in this stub, so neither call resizes anything, unlike NGUI, where MakePixelPerfect
    /// sizes the widget to its content and ResizeCollider fits the collider to the widget.
    /// </summary>
    public virtual void MakePixelPerfect()
    {
    }

    public void ResizeCollider()
    {
    }

    public void SetDimensions(int w, int h)
    {
        mWidth = w;
        mHeight = h;
    }

    /// <summary>What `show` prints for this widget.</summary>
    public virtual string Describe()
    {
        return "";
    }
}

public class UILabel : UIWidget
{
    public enum Overflow
    {
        ShrinkContent,
        ClampContent,
        ResizeFreely,
        ResizeHeight
    }

    [SerializeField] string mText = "";
    [SerializeField] bool mMultiline = true;
    [SerializeField] NGUIText.Alignment mAlignment = NGUIText.Alignment.Automatic;

    public string text
    {
        get { return mText; }
        set { mText = value ?? ""; }
    }

    public bool multiLine
    {
        get { return mMultiline; }
        set { mMultiline = value; }
    }

    public NGUIText.Alignment alignment
    {
        get { return mAlignment; }
        set { mAlignment = value; }
    }

    public int fontSize { get; set; } = 20;
    public Overflow overflowMethod { get; set; }
    public Color effectColor { get; set; }
    public UIFont bitmapFont { get; set; }
    public int maxLineCount { get; set; }
    public int spacingY { get; set; }

    public Vector2 printedSize
    {
        // Gives the widget's size here, not the size of the printed text that NGUI's UILabel
        // measures.
        get { return new Vector2(mWidth, mHeight); }
    }

    public void Update()
    {
    }

    public void ProcessText()
    {
    }

    public override string Describe()
    {
        return mText;
    }
}

public class UIBasicSprite : UIWidget
{
    public enum Type
    {
        Simple,
        Sliced,
        Tiled,
        Filled,
        Advanced
    }

    public enum Flip
    {
        Nothing,
        Horizontally,
        Vertically,
        Both
    }

    public enum FillDirection
    {
        Horizontal,
        Vertical,
        Radial90,
        Radial180,
        Radial360
    }

    [SerializeField] protected float mFillAmount = 1f;
    [SerializeField] protected Flip mFlip = Flip.Nothing;

    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Mathf.Clamp01(value); }
    }

    public Flip flip
    {
        get { return mFlip; }
        set { mFlip = value; }
    }

    public Type type { get; set; }
    public FillDirection fillDirection { get; set; }
    public bool invert { get; set; }
}

public class UISprite : UIBasicSprite
{
    [SerializeField] string mSpriteName = "";
    [SerializeField] UIAtlas mAtlas;

    public string spriteName
    {
        get { return mSpriteName; }
        set { mSpriteName = value ?? ""; }
    }

    public UIAtlas atlas
    {
        get { return mAtlas; }
        set { mAtlas = value; }
    }

    public override string Describe()
    {
        return mSpriteName ?? "";
    }
}

public class UITexture : UIBasicSprite
{
    [SerializeField] Texture mTexture;

    public override Texture mainTexture
    {
        get { return mTexture; }
        set { mTexture = value; }
    }

    public Material material { get; set; }

    public override string Describe()
    {
        return mTexture == null ? "" : mTexture.name;
    }
}

public class UI2DSprite : UIBasicSprite
{
    public Sprite sprite2D { get; set; }
}

/// <summary>A sprite atlas; there are no sprites to hold, only its name.</summary>
public class UIAtlas : MonoBehaviour
{
}

public class UIFont : MonoBehaviour
{
}

public class UIInput : MonoBehaviour
{
    public enum InputType
    {
        Standard,
        AutoCorrect,
        Password
    }

    public static UIInput current;

    public UILabel label;
    public InputType inputType;
    public int characterLimit;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    [SerializeField] string mValue = "";

    public string value
    {
        get { return mValue; }
        set
        {
            string v = value ?? "";
            if (characterLimit > 0 && v.Length > characterLimit)
            {
                v = v.Substring(0, characterLimit);
            }
            if (v == mValue)
            {
                return;
            }
            mValue = v;
            if (label != null)
            {
                label.text = inputType == InputType.Password ? new string('*', v.Length) : v;
            }
            Execute(onChange);
        }
    }

    public string defaultText { get; set; } = "";

    public bool isSelected { get; set; }

    public void Submit()
    {
        Execute(onSubmit);
    }

    void Execute(List<EventDelegate> list)
    {
        UIInput before = current;
        current = this;
        EventDelegate.Execute(list);
        current = before;
    }

    public void RemoveFocus()
    {
        isSelected = false;
    }
}

public class UIToggle : MonoBehaviour
{
    public static UIToggle current;
    public static List<UIToggle> list = new List<UIToggle>();

    public int group;
    public bool startsActive;
    public bool optionCanBeNone;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] bool mIsActive;

    public bool value
    {
        get { return mIsActive; }
        set { Set(value); }
    }

    public bool isChecked
    {
        get { return value; }
        set { this.value = value; }
    }

    void Awake()
    {
        mIsActive = startsActive;
    }

    void OnEnable()
    {
        if (!list.Contains(this))
        {
            list.Add(this);
        }
    }

    void OnDisable()
    {
        list.Remove(this);
    }

    void OnClick()
    {
        if (enabled)
        {
            value = !value;
        }
    }

    /// <summary>In a group one toggle is on; turning one on turns the others off.</summary>
    public void Set(bool state)
    {
        if (!state && group != 0 && mIsActive && !optionCanBeNone)
        {
            return;
        }
        if (mIsActive == state)
        {
            return;
        }
        mIsActive = state;
        startsActive = state;
        if (state && group != 0)
        {
            foreach (UIToggle other in list.ToArray())
            {
                if (other != this && other.group == group && other.mIsActive)
                {
                    other.mIsActive = false;
                    other.startsActive = false;
                    other.Notify();
                }
            }
        }
        Notify();
    }

    void Notify()
    {
        UIToggle before = current;
        current = this;
        EventDelegate.Execute(onChange);
        current = before;
    }

    public static UIToggle GetActiveToggle(int group)
    {
        return list.Find(t => t.group == group && t.mIsActive);
    }
}

public class UIButtonColor : MonoBehaviour
{
    public enum State
    {
        Normal,
        Hover,
        Pressed,
        Disabled
    }

    public GameObject tweenTarget { get; set; }

    public State state { get; private set; }

    public virtual void SetState(State state, bool instant)
    {
        // Only records the state, while NGUI's UIButtonColor also tweens the target's colour to
        // the one for that state.
        this.state = state;
    }
}

public class UIButton : UIButtonColor
{
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();
    public string normalSprite { get; set; }

    public bool isEnabled
    {
        // NGUI's isEnabled also needs an enabled collider, and its setter switches the collider;
        // this stub ignores colliders and switches the component itself.
        get { return enabled && state != State.Disabled; }
        set
        {
            enabled = value;
            SetState(value ? State.Normal : State.Disabled, true);
        }
    }

    void OnClick()
    {
        if (isEnabled)
        {
            UIButton before = current;
            current = this;
            EventDelegate.Execute(onClick);
            current = before;
        }
    }
}

public class UIPlaySound : MonoBehaviour
{
    public AudioClip audioClip { get; set; }
}

public class UIButtonScale : MonoBehaviour
{
}

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView { get; set; }
}

public class UIPopupList : MonoBehaviour
{
    public static UIPopupList current;

    public List<string> items = new List<string>();
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] string mSelectedItem;

    /// <summary>Choosing an item (the `type` command on a popup list) sets value and runs onChange.</summary>
    public string value
    {
        get { return mSelectedItem; }
        set
        {
            if (mSelectedItem == value)
            {
                return;
            }
            mSelectedItem = value;
            UIPopupList before = current;
            current = this;
            EventDelegate.Execute(onChange);
            current = before;
        }
    }

    public bool isOpen { get; private set; }

    public void Clear()
    {
        items.Clear();
    }

    public void AddItem(string text)
    {
        items.Add(text);
    }

    void OnClick()
    {
        // Only flips the flag and shows no list of items, unlike NGUI's UIPopupList, which opens
        // its popup on a click.
        isOpen = !isOpen;
    }
}
