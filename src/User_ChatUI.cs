/*
 * Shows a player's chat text, face and speaking icon as separate bubbles, each with its own
 * countdown. Text and face stay for three seconds; the speaking icon stays for the time passed in.
 * Update counts a clock down only while its bubble is active and hides the bubble once the clock
 * reaches zero, so a new message restarts the timer.
 */
using com.brabenor.ui;
using UnityEngine;

public class User_ChatUI : MonoBehaviour {

    private const float Duration_Chat = 3f;
    [SerializeField]
    private UILabel labelChatText;
    [SerializeField]
    private UISprite spriteChatText;
    [SerializeField]
    private UISprite sprite_face;
    [SerializeField]
    private UISprite sprite_speek;

    private float clock_text = -1f;
    private float clock_face = -1f;
    private float clock_speek = -1f;

    private void Awake()
    {
        labelChatText.gameObject.SetActive(false);
        sprite_face.gameObject.SetActive(false);
        sprite_speek.gameObject.SetActive(false);
    }

    internal void UserChatText(string p1)
    {
        labelChatText.gameObject.SetActive(true);
       UITool.SetText(labelChatText,p1);
        // The background is scaled from the label width plus 90 units of fixed padding. For a
        // label width of 100, (int)(161.29) + 90 gives 251.
        spriteChatText.width = (int)(labelChatText.width * 1.6129032f)+50+40;
        clock_text = Duration_Chat;
    }

    internal void UserChatFace(string p1)
    {
        sprite_face.gameObject.SetActive(true);

        sprite_face.spriteName = p1;

        clock_face = Duration_Chat;
    }

    internal void UserChatSpeek(float time)
    {
        sprite_speek.gameObject.SetActive(true);

        // The time passed in, such as a voice clip length, sets how long the icon stays; a value
        // of 0 or less hides it on the next frame.
        clock_speek = time;

    }

    private void Update()
    {
        if(labelChatText.gameObject.activeSelf)
        {
            clock_text -= Time.deltaTime;
            if(clock_text <= 0f)
            {
                labelChatText.gameObject.SetActive(false);
            }
        }
        if (sprite_face.gameObject.activeSelf)
        {
            clock_face -= Time.deltaTime;
            if (clock_face <= 0f)
            {
                sprite_face.gameObject.SetActive(false);
            }
        }

        if (sprite_speek.gameObject.activeSelf)
        {
            clock_speek -= Time.deltaTime;
            if (clock_speek <= 0f)
            {
                sprite_speek.gameObject.SetActive(false);
            }
        }
    }
}
