/*
 * Drives a prophet panel made of a waiver button with its hint label and an identity sprite. The
 * sprite is hidden while choosing and gets a role's sprite once a result arrives. Clicking waiver
 * raises ProphetEvent.Waiver on this view, then asks the shared event manager for a click sound.
 */
using com.brabenor.ui;
using com.brabenor.tool;
using com.priroria.relation;
using UnityEngine;

namespace com.telsaren.wolf.gameui
{
    public class ProphetRelation : RelationView
    {
        private UISprite sprite_identify;
        private GameObject btn_waiver;
        private UILabel label_hint;

        public ProphetRelation(RelationLink link) : base(link)
        {
            sprite_identify = link.GetLinkComponent<UISprite>(0);
            btn_waiver = link.GetLinkObject(1);
            label_hint = link.GetLinkComponent<UILabel>(2);
            UITool.RegistClickFun(btn_waiver, OnWaiver);
        }

        void OnWaiver(GameObject go)
        {
            CallEvent<ProphetEvent>(ProphetEvent.Waiver);
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
        }

        internal void ShowButton(bool p)
        {
            // Button and hint are always toggled together.
            btn_waiver.gameObject.SetActive(p);
            label_hint.gameObject.SetActive(p);
        }

        internal void ShowSelect()
        {
            Show();
            // Show runs first, then the identity sprite is hidden so that a result from an earlier
            // check is not left visible.
            sprite_identify.gameObject.SetActive(false);
        }

        internal void ShowResult(WolfPlayer.Role role)
        {
            sprite_identify.gameObject.SetActive(true);
            AtlasDictionary.SetSprite(sprite_identify, WolfResTool.GetSpriteIdentify(role));
        }
    }
}
