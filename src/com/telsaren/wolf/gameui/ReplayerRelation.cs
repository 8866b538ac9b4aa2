/*
 * Fills one seat of a replay view with a player's avatar, seat-index sprite, role sprite and a
 * marker that is shown only for the local player. SetFlip mirrors the two sprites for seats drawn
 * on the other side.
 */
using com.brabenor.ui;
using com.priroria.relation;
using UnityEngine;

namespace com.telsaren.wolf.gameui
{
    public class ReplayerRelation : RelationView
    {
        UITexture avatar;
        UISprite sprite_index;
        UISprite sprite_identify;
        GameObject btn;
        private GameObject go_self;

        public ReplayerRelation(RelationLink link):base(link)
        {
            avatar = link.GetLinkComponent<UITexture>(0);
            sprite_index = link.GetLinkComponent<UISprite>(1);
            sprite_identify = link.GetLinkComponent<UISprite>(2);
            btn = link.GetLinkObject(3);
            go_self = link.GetLinkObject(4);
            UITool.RegistClickFun(btn, OnPlayerClick);
        }

        void OnPlayerClick(GameObject go)
        {
        }

        public void SetFlip(bool flip)
        {
            // Each flip negates local x. Calling SetFlip(true) twice puts the sprites back where
            // they started, and false leaves them as they are rather than undoing an earlier flip.
            if (flip)
            {
                FilpTrans(sprite_index.transform);
                FilpTrans(sprite_identify.transform);
            }
        }

        public void SetPlayer(int index, WolfPlayer player, bool self)
        {
            // The player must be non-null; its info supplies the avatar texture name.
            WolfPlayerInfo info = player.GetInfo();
            SetAvatar(info.head);
            AtlasDictionary.SetSprite(sprite_index, WolfResTool.GetSpriteIndex(index));
            AtlasDictionary.SetSprite(sprite_identify, WolfResTool.GetSpriteIdentify(player.GetRole()));
            go_self.SetActive(self);
        }

        void FilpTrans(Transform t)
        {
            Vector3 loc = t.localPosition;
            loc.x = -loc.x;
            t.localPosition = loc;
        }

        public void SetAvatar(string icon)
        {
            WolfResTool.SetTexture(avatar, icon);
        }
    }
}
