/*
 * Builds the options panel from four on/off sliders plus close, exit-game and exit-account
 * buttons. Each slider only forwards its click to a callback in GameOptionRelation, which flips
 * the stored GameOption value and then moves the slider with SetValue. ShowOption syncs all four
 * sliders from the stored values and plays the open tween. Closing plays the tween in reverse and
 * hides the panel when it finishes. Options are saved whenever the panel is disabled.
 */
using com.priroria.relation;
using UnityEngine;
using com.brabenor.ui;
using com.brabenor.tool;

namespace com.telsaren.wolf.gameui
{
    public class OptionSliderRelation : RelationView
    {
        public delegate void OnOptionClick();
        private const float Pos_Slider = 50f;
        private UISprite sprite_bg;
        private Transform transform_slider;
        private GameObject btn_click;

        /// <summary>
        /// The click callback owns all state changes; the slider never flips its own value.
        /// </summary>
        private OnOptionClick on_click;
        private bool value;
        private bool is_playing;

        public OptionSliderRelation(RelationLink link, OnOptionClick fun) : base(link)
        {
            sprite_bg = link.GetLinkComponent<UISprite>(0);
            transform_slider = link.GetLinkComponent<Transform>(1);
            // The click target is the object in link slot 0, the same slot that supplies the
            // background sprite.
            btn_click = link.GetLinkObject(0);
            UITool.RegistClickFun(btn_click, OnClick);
            on_click = fun;
        }

        private void OnClick(GameObject go)
        {
            on_click();
        }

        public void SetValue(bool value, bool anim)
        {
            this.value = value;
            if (!anim)
            {
                // The knob sits at +50 on the local x axis when on and at -50 when off, with a
                // matching background sprite.
                transform_slider.localPosition = new Vector3(value ? Pos_Slider : -Pos_Slider, 0, 0);
                AtlasDictionary.SetSprite(sprite_bg, value ? "Sprite_Option_On" : "Sprite_Option_Off");
                return;
            }
            is_playing = true;
            transform_slider.localPosition = new Vector3(value ? Pos_Slider : -Pos_Slider, 0, 0);
            AtlasDictionary.SetSprite(sprite_bg, value ? "Sprite_Option_On" : "Sprite_Option_Off");
        }
    }

    public class GameOptionRelation : RelationView
    {
        public enum Event
        {
            Exit_Game,
            Exit_Account

        }

        private OptionSliderRelation slider_sfx;
        private OptionSliderRelation slider_identify;
        private OptionSliderRelation slider_video;
        private OptionSliderRelation slider_bgm;
        private GameObject btn_close;
        private GameObject btn_exit_game;
        private TweenPosition tween;
        private GameObject btn_exit_account;

        private bool is_anim;

        public GameOptionRelation(RelationLink link) : base(link)
        {
            slider_sfx = new OptionSliderRelation(link.GetLinkList(0), OnSfxClick);
            slider_identify = new OptionSliderRelation(link.GetLinkList(1), OnIdentifyClick);
            slider_video = new OptionSliderRelation(link.GetLinkList(2), OnVideoClick);
            slider_bgm = new OptionSliderRelation(link.GetLinkList(3), OnBgmClick);
            btn_close = link.GetLinkObject(4);
            btn_exit_game = link.GetLinkObject(5);
            tween = link.GetLinkComponent<TweenPosition>(6);
            btn_exit_account = link.GetLinkObject(7);
            UITool.RegistClickFun(btn_close, OnClose);
            UITool.RegistClickFun(btn_exit_game, OnExitGame);
            UITool.RegistClickFun(btn_exit_account, OnExitAccount);
        }

        private void OnExitAccount(GameObject go)
        {
            CallEvent(Event.Exit_Account);
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
        }

        private void OnExitGame(GameObject go)
        {
            CallEvent(Event.Exit_Game);
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
        }

        private void OnClose(GameObject go)
        {
            // is_anim is set by the open or close tween and cleared only when the open tween
            // finishes, so clicks during the fade-in are ignored.
            if (is_anim) return;
            if (tween != null)
            {
                is_anim = true;
                tween.PlayReverse();
                tween.SetOnFinished(onFadeOut);
            }
            else
            {
                // With no tween linked the panel hides at once, and is_anim is never set.
                Hide();
            }
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
        }

        public override void OnDisable()
        {
            base.OnDisable();
            // Saving on disable stores every toggle made while the panel was open in one call.
            GameOption.SaveOption();
            DebugMode.event_debug.CallEvent(DebugMode.DebugEvent.RobotTouchRemove, btn_close, 6);
        }

        public override void OnEnable()
        {
            base.OnEnable();
            DebugMode.event_debug.CallEvent(DebugMode.DebugEvent.RobotTouchAdd, btn_close, 6);
        }

        private void onFadeOut()
        {
            Hide();
        }

        private void OnBgmClick()
        {
            int bgm = GameOption.GetValue(GameOption.Type.BGM);
            // Any positive volume counts as on and becomes 0; 0 becomes 100. Example: 40 turns to
            // 0, then the next click sets 100.
            int v = bgm > 0 ? 0 : 100;
            GameOption.SetValue(GameOption.Type.BGM, v);
            slider_bgm.SetValue(v > 0, true);
        }

        private void OnVideoClick()
        {
            int video = GameOption.GetValue("Video");
            // Video and Hide_Identify use string keys and toggle between 0 and 1, not 0 and 100.
            int v = video > 0 ? 0 : 1;
            GameOption.SetValue("Video", v);
            slider_video.SetValue(v > 0, true);
        }

        private void OnIdentifyClick()
        {
            int hi = GameOption.GetValue("Hide_Identify");
            int v = hi > 0 ? 0 : 1;
            GameOption.SetValue("Hide_Identify", v);
            slider_identify.SetValue(v > 0, true);
        }

        private void OnSfxClick()
        {
            int sfx = GameOption.GetValue(GameOption.Type.SFX);
            int v = sfx > 0 ? 0 : 100;
            GameOption.SetValue(GameOption.Type.SFX, v);
            slider_sfx.SetValue(v > 0, true);
        }

        internal void ShowOption()
        {
            // The panel is shown before the tween starts, so the fade-in plays on a visible
            // object.
            Show();
            if (tween != null)
            {
                is_anim = true;
                tween.PlayForward();
                tween.SetOnFinished(OnFadeIn);
            }
            int bgm = GameOption.GetValue(GameOption.Type.BGM);
            // Sliders are set without animation so that they match the stored values as soon as
            // the panel opens.
            slider_bgm.SetValue(bgm > 0, false);
            int sfx = GameOption.GetValue(GameOption.Type.SFX);
            slider_sfx.SetValue(sfx > 0, false);

            int video = GameOption.GetValue("Video");
            slider_video.SetValue(video > 0, false);

            int identify = GameOption.GetValue("Hide_Identify");
            slider_identify.SetValue(identify > 0, false);
        }

        private void OnFadeIn()
        {
            is_anim = false;
        }
    }

}
