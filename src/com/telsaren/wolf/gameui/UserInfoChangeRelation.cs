/*
 * Shows a game event, such as a death, a vote-out or a badge change, as up to two centered player
 * avatars and a caption. ShowInfo takes seat indices into the info array and lays out the avatars.
 * It shows a role icon only when the role is known and the event is not an appointment. If the
 * index list is null or empty, it hides all avatars and uses a "no one" caption instead.
 */
using com.priroria.relation;
using com.brabenor.ui;
using UnityEngine;
using com.telsaren.wolf.data;

namespace com.telsaren.wolf.gameui
{
    public class UserInfoChangeRelation : RelationView
    {
        /// <summary>
        /// Two avatar slots, each paired with the identity sprite at the same position.
        /// </summary>
        private UITexture[] texture_avatar;

        private UISprite[] sprite_identify;

        private UISprite sprite_change;

        private UILabel label_change;

        public UserInfoChangeRelation(RelationLink link)
            : base(link)
        {
            texture_avatar = new UITexture[2];
            texture_avatar[0] = link.GetLinkComponent<UITexture>(0);
            texture_avatar[1] = link.GetLinkComponent<UITexture>(1);

            sprite_identify = new UISprite[2];
            sprite_identify[0] = link.GetLinkComponent<UISprite>(2);
            sprite_identify[1] = link.GetLinkComponent<UISprite>(3);

            sprite_change = link.GetLinkComponent<UISprite>(4);
            label_change = link.GetLinkComponent<UILabel>(5);
        }

        internal void ShowInfo(int[] indexs, WolfPlayer[] info, ChangeEvent evt)
        {
            // Hide is called before Show on every call, so the view goes through both each time an
            // event is displayed.
            Hide();
            Show();
            // The sprite name is built from the enum value's name.
            AtlasDictionary.SetSprite(sprite_change, "Change_Event_" + evt);

            if (indexs != null && indexs.Length > 0)
            {
                // Only the first two indices get an avatar, but the caption below still uses the
                // whole list.
                int count = Mathf.Min(indexs.Length, texture_avatar.Length);

                float offset_x = 200;
                // Centers the avatars 200 apart: one avatar sits at x = 0, two sit at -100 and
                // 100.
                float start_x = -offset_x * (count - 1) * 0.5f;
                for (int ii = 0; ii < count; ii++)
                {
                    int index = indexs[ii];
                    texture_avatar[ii].gameObject.SetActive(true);
                    // Each value in indexs must be a valid index into info.
                    WolfPlayer player = info[index];
                    WolfResTool.SetTexture(texture_avatar[ii], player.GetInfo().head);

                    // Appointment hides the role icon even when the role is known.
                    if (player.GetRole() == WolfPlayer.Role.Unkown || evt == ChangeEvent.Appointment)
                    {
                        sprite_identify[ii].gameObject.SetActive(false);
                    }
                    else
                    {
                        sprite_identify[ii].gameObject.SetActive(true);
                        AtlasDictionary.SetSprite(sprite_identify[ii], WolfResTool.GetSpriteIdentify(player.GetRole()));
                    }

                    float x = start_x + offset_x * ii;
                    Vector3 vector3 = texture_avatar[ii].transform.localPosition;
                    // Only x is changed, so the y and z set in the prefab are kept.
                    texture_avatar[ii].transform.localPosition = new Vector3(x, vector3.y, vector3.z);
                }

                for (int ii = count; ii < texture_avatar.Length; ii++)
                {
                    texture_avatar[ii].gameObject.SetActive(false);
                }

                string text = string.Empty;
                // Events not listed here leave the caption empty.
                switch (evt)
                {
                    case ChangeEvent.Dead:
                    case ChangeEvent.Hunter:
                        text = string.Format("{0}已死亡", WolfParse.ParseIndex(indexs));
                        break;
                    case ChangeEvent.Appointment:
                        text = string.Format("{0}被委任为警长", WolfParse.ParseIndex(indexs));
                        break;
                    case ChangeEvent.Appointment_Transfer:
                        text = string.Format("警徽被移交给{0}", WolfParse.ParseIndex(indexs));
                        break;
                    case ChangeEvent.Voted:
                        text = string.Format("{0}被投票出局", WolfParse.ParseIndex(indexs));
                        break;
                    case ChangeEvent.Suicide:
                        text = string.Format("{0}自爆了", WolfParse.ParseIndex(indexs));
                        break;
                }

                UITool.SetText(label_change, text);
            }
            else
            {
                for (int ii = 0; ii < texture_avatar.Length; ii++)
                {
                    texture_avatar[ii].gameObject.SetActive(false);
                }

                string text = string.Empty;
                // Hunter, Suicide and Appointment_Transfer have no case here, so with no indices
                // they show an empty caption.
                switch (evt)
                {
                    case ChangeEvent.Dead:
                        text = string.Format("无人死亡");
                        break;
                    case ChangeEvent.Appointment:
                        text = string.Format("无人被委任为警长");
                        break;
                    case ChangeEvent.Voted:
                        text = string.Format("无人被投票出局");
                        break;
                    case ChangeEvent.Appointment_Waiver:
                        text = string.Format("警徽被撕毁");
                        break;
                }

                UITool.SetText(label_change, text);
            }
        }
    }
}
