/*
 * Shows one player on the game result screen: name, avatar, seat sprite, role sprite, a dead
 * marker and a self marker. Clicking the entry raises GameResultRelation.InterEvent.Role with the
 * player given to the last SetRole call, then requests the shared click sound.
 */
using com.brabenor.ui;
using com.brabenor.tool;
using com.priroria.relation;
using UnityEngine;

namespace com.telsaren.wolf.gameui
{
    public class ResultRoleRelation : RelationView
    {
        private UILabel label_name;
        private UITexture texture_avatar;
        private UISprite sprite_identify;
        private UISprite sprite_dead;
        private UISprite sprite_sit;
        private GameObject btn_click;
        private WolfPlayer player;
        private GameObject go_self;

        public ResultRoleRelation(RelationLink list):base(list)
        {
            label_name = list.GetLinkComponent<UILabel>(0);
            texture_avatar = list.GetLinkComponent<UITexture>(1);
            sprite_identify = list.GetLinkComponent<UISprite>(2);
            sprite_dead = list.GetLinkComponent<UISprite>(3);
            sprite_sit = list.GetLinkComponent<UISprite>(4);
            btn_click = list.GetLinkObject(5);
            go_self = list.GetLinkObject(6);
            UITool.RegistClickFun(btn_click, OnClick);
        }

        void OnClick(GameObject go)
        {
            // player is only set by SetRole, so a click before the first SetRole sends null.
            CallEvent<GameResultRelation.InterEvent>(GameResultRelation.InterEvent.Role, player);//抛出事件
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
        }

        public void SetRole(WolfPlayer player, bool self)
        {
            this.player = player;
            WolfPlayerInfo info = player.GetInfo();
            UITool.SetText(label_name, info.nickname);
            WolfResTool.SetTexture(texture_avatar, info.head);
            // The dead marker is visible exactly when the player is not alive.
            sprite_dead.gameObject.SetActive(!player.IsAlive());
            // The seat-index sprite comes from player.seat rather than from a separate index
            // argument.
            AtlasDictionary.SetSprite(sprite_sit, WolfResTool.GetSpriteIndex(player.seat));
            AtlasDictionary.SetSprite(sprite_identify, WolfResTool.GetSpriteIdentify(player.GetRole()));
            go_self.SetActive(self);
        }
    }
}
