/*
 * Drives one player seat: the avatar, the seat number and the overlays for role, death, offline,
 * police, talking, kill target and selection. SetPlayer binds the seat index and resets the
 * overlays to their default state. The later setters toggle or swap single sprites, and SetFlip
 * mirrors the decorations for the right-hand column. A click on the seat button reports the bound
 * index to the callback given through RegistSelect.
 */
using UnityEngine;
namespace com.telsaren.wolf.gameui
{
    public class PlayerRelation : com.priroria.relation.RelationView
    {
        UITexture avatar;
        UISprite sprite_index;
        UISprite sprite_index_bg;
        UISprite sprite_police;
        UISprite sprite_police_hand;
        UISprite sprite_offline;
        UISprite sprite_state;
        UISprite sprite_identify;
        UISprite sprite_identify_bg;
        GameObject go_kill_target;
        UILabel label_kill_target;
        UISprite sprite_dead;
        UISprite sprite_selected;
        GameObject btn;
        UISprite sprite_talk;
        UISprite sprite_talk2;
        UISprite sprite_wolf_target;
        GameObject go_self_1;
        GameObject go_self_2;
        GameObject go_talking;

        /// <summary>
        /// Callback shared by all seats through PlayerManagerRelation.RegistSelect.
        /// </summary>
        PlayerManagerRelation.OnPlayerSelect on_seloect;

        public PlayerRelation(com.priroria.relation.RelationLink link) : base(link)
        {
            avatar = link.GetLinkComponent<UITexture>(0);
            sprite_index = link.GetLinkComponent<UISprite>(1);
            sprite_police = link.GetLinkComponent<UISprite>(2);
            sprite_offline = link.GetLinkComponent<UISprite>(3);
            sprite_state = link.GetLinkComponent<UISprite>(4);
            sprite_identify = link.GetLinkComponent<UISprite>(5);
            sprite_identify_bg = link.GetLinkComponent<UISprite>(6);
            go_kill_target = link.GetLinkObject(7);
            label_kill_target = link.GetLinkComponent<UILabel>(8);
            sprite_dead = link.GetLinkComponent<UISprite>(9);
            sprite_selected = link.GetLinkComponent<UISprite>(10);
            btn = link.GetLinkObject(11);
            sprite_talk = link.GetLinkComponent<UISprite>(12);
            sprite_talk2 = link.GetLinkComponent<UISprite>(13);
            sprite_wolf_target = link.GetLinkComponent<UISprite>(14);
            go_self_1 = link.GetLinkObject(15);
            go_self_2 = link.GetLinkObject(16);
            go_talking = link.GetLinkObject(17);
            sprite_index_bg= link.GetLinkComponent<UISprite>(18);
            sprite_police_hand= link.GetLinkComponent<UISprite>(19);
            com.brabenor.ui.UITool.RegistClickFun(btn, OnPlayerClick);
            // The seat button is registered for debug robot touches here and removed in OnDestroy.
            DebugMode.event_debug.CallEvent(DebugMode.DebugEvent.RobotTouchAdd, btn, 5);
            // Talk indicators start hidden until SetTalk(true).
            SetTalk(false);
        }
        public override void OnDestroy()
        {
            base.OnDestroy();
            DebugMode.event_debug.CallEvent(DebugMode.DebugEvent.RobotTouchRemove, btn, 5);
        }
        /// <summary>
        /// Reports the index stored by SetPlayer; with no callback registered the click does
        /// nothing.
        /// </summary>
        void OnPlayerClick(GameObject go)
        {
            if (on_seloect != null)
            {
                on_seloect(index);
            }
        }

        /// <summary>
        /// Only true has an effect: it negates the local x of each listed decoration, so a second
        /// call with true puts them back.
        /// </summary>
        public void SetFlip(bool flip)
        {
            if (flip)
            {
                FilpTrans(sprite_offline.transform);
                FilpTrans(sprite_police.transform);
                FilpTrans(sprite_police_hand.transform);
                FilpTrans(sprite_state.transform);
                FilpTrans(sprite_index.transform);
                FilpTrans(sprite_identify.transform);
                FilpTrans(go_kill_target.transform);
                FilpTrans(sprite_talk.transform);
                FilpTrans(sprite_talk2.transform);
                FilpTrans(sprite_identify_bg.transform);

                FilpTrans(sprite_wolf_target.transform);
                FilpTrans(go_talking.transform);

                // The talk bubble is also mirrored as an image, not just moved.
                sprite_talk.flip = UIBasicSprite.Flip.Horizontally;
            }
        }

        int index;

        /// <summary>
        /// Stores the index used for clicks and resets the seat to a clean, living-looking state
        /// apart from death and role, which UpdatePlayer sets afterwards.
        /// </summary>
        public void SetPlayer(int index, WolfPlayer player, bool is_self)
        {
            WolfPlayerInfo info = player.GetInfo();

            this.index = index;
            SetAvatar(info.head);
            com.brabenor.ui.AtlasDictionary.SetSprite(sprite_index, WolfResTool.GetSpriteIndex(index));
            com.brabenor.ui.AtlasDictionary.SetSprite(sprite_index_bg,is_self?"Player_Index_Self":"Player_Index_Other");
            sprite_state.gameObject.SetActive(false);
            go_kill_target.gameObject.SetActive(false);
            sprite_wolf_target.gameObject.SetActive(false);
            go_self_1.SetActive(is_self);
            go_self_2.SetActive(is_self);
            // The viewer's own seat number is drawn 1.5 times larger.
            sprite_index.transform.localScale =is_self? Vector3.one*1.5f: Vector3.one;
            SetTalk(false);
            ShowPolice(false);
            ShowPoliceCampain(false);
            SetOnline(true);
            SetSelected(false);
        }

        void FilpTrans(Transform t)
        {
            Vector3 vp = t.localPosition;
            vp.x = -vp.x;
            t.localPosition = vp;
        }

        public void SetAvatar(string icon)
        {
            WolfResTool.SetTexture(avatar, icon);
        }


        internal void SetAlive(bool alive)
        {
            selectable = alive;
            sprite_dead.gameObject.SetActive(!alive);
        }
        bool selectable;
        internal void RegistSelect(PlayerManagerRelation.OnPlayerSelect fun)
        {
            on_seloect = fun;
        }

        /// <summary>
        /// A known role shows its identity sprite. Unkown hides it and shows the blank backing
        /// instead.
        /// </summary>
        internal void SetRole(WolfPlayer.Role role)
        {
            if (role != WolfPlayer.Role.Unkown)
            {
                sprite_identify_bg.gameObject.SetActive(false);
                sprite_identify.gameObject.SetActive(true);
                com.brabenor.ui.AtlasDictionary.SetSprite(sprite_identify,WolfResTool.GetSpriteIdentify(role));
            }
            else
            {
                sprite_identify_bg.gameObject.SetActive(true);
                sprite_identify.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Any state other than Alive marks the seat dead and picks the matching dead sprite; Alive
        /// only hides the dead overlay.
        /// </summary>
        internal void SetState(WolfPlayer.State state)
        {
            SetAlive(state == WolfPlayer.State.Alive);
            if (state != WolfPlayer.State.Alive)
            {
                com.brabenor.ui.AtlasDictionary.SetSprite(sprite_dead,WolfResTool.GetSpriteDead(state));
            }
        }

        /// <summary>
        /// None hides the sub-state icon; any other value shows it with its sprite from
        /// WolfResTool.
        /// </summary>
        internal void SetSubState(WolfPlayer.SubState state)
        {
            if (state == WolfPlayer.SubState.None)
            {
                sprite_state.gameObject.SetActive(false);
                return;
            }
            sprite_state.gameObject.SetActive(true);
            com.brabenor.ui.AtlasDictionary.SetSprite(sprite_state, WolfResTool.GetSpriteSubState(state));
        }

        /// <summary>
        /// -1 hides the kill-target label and -2 shows the text for a withheld kill. Any other
        /// value is a zero-based seat shown one-based, so 4 displays "5".
        /// </summary>
        internal void SetWolfTarget(int p)
        {
            if (p == -1)
                go_kill_target.SetActive(false);
            else if (p == -2)
            {
                go_kill_target.SetActive(true);
                com.brabenor.ui.UITool.SetText(label_kill_target, "弃刀");
            }
            else
            {
                go_kill_target.SetActive(true);
                com.brabenor.ui.UITool.SetText(label_kill_target, (p + 1).ToString());
            }
        }

        internal void ShowPolice(bool res)
        {
            sprite_police.gameObject.SetActive(res);
        }

        internal void SetSelected(bool p)
        {
            sprite_selected.gameObject.SetActive(p);
        }

        internal void SetTalk(bool p)
        {
            sprite_talk.gameObject.SetActive(p);
            sprite_talk2.gameObject.SetActive(p);
            go_talking.SetActive(p);
        }

        internal void ShowPoliceCampain(bool res)
        {
            sprite_police_hand.gameObject.SetActive(res);
        }

        /// <summary>
        /// The offline icon is the inverse of is_online.
        /// </summary>
        internal void SetOnline(bool is_online)
        {
            sprite_offline.gameObject.SetActive(!is_online);
        }
        /// <summary>
        /// Separate from SetWolfTarget(int): this toggles the wolf-target sprite, not the
        /// kill-target label.
        /// </summary>
        internal void SetWolfTarget(bool p)
        {
            sprite_wolf_target.gameObject.SetActive(p);
        }
    }
}
