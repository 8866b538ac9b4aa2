/*
 * Shows a scrollable list of past game records and passes on a replay request from any card.
 * ShowRecordList(IDictionary) turns the "sqlgames" list into RecordInfo values and hands them to
 * ShowRecordList(RecordInfo[]). That method destroys the previous cards, makes one card per record
 * from the linked prefab, fills it and adds it to the grid. Each card's detail button raises
 * InterEvent.Replay with its record, which the outer view turns into Event.Replay with the same
 * record, followed by the shared click sound.
 */
using com.telsaren.wolf.data;
using com.brabenor.tool;
using com.brabenor.ui;
using com.priroria.relation;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace com.telsaren.wolf.lobbyui
{
    public class RecordListRelation : RelationView
    {
        /// <summary>
        /// Raised with the RecordInfo of the card whose detail button was clicked.
        /// </summary>
        public enum Event { Replay }

        GameObject btn_close;

        RelationLink prefab_record;
        UIScrollView scroll;
        UIGrid grid;

        /// <summary>
        /// Link slots: 0 close button, 1 record card prefab, 2 scroll view, 3 grid.
        /// </summary>
        public RecordListRelation(RelationLink link)
            : base(link)
        {
            btn_close = link.GetLinkObject(0);

            prefab_record = link.GetLinkObject(1).GetComponent<RelationLink>();
            scroll = link.GetLinkComponent<UIScrollView>(2);
            grid = link.GetLinkComponent<UIGrid>(3);

            UITool.RegistClickFun(btn_close, OnCloseClick);
        }

        private void OnCloseClick(GameObject go)
        {
            Hide();
        }

        public override void OnEnable()
        {
            base.OnEnable();
        }

        /// <summary>
        /// Cards now in the grid, in the same order as the RecordInfo array last shown; null when
        /// nothing has been shown or the last input was null.
        /// </summary>
        RecordRelaion[] records;

        public void ShowRecordList(RecordInfo[] record_info)
        {
            Show();
            // Old cards are destroyed immediately, not at the end of the frame, so they are
            // already gone from the grid when it is reset below.
            if (records != null)
            {
                for (int j = 0; j < records.Length; j++)
                {
                    Object.DestroyImmediate(records[j].GetGameObject());
                }
                records = null;
            }
            // A null array leaves the grid empty; an empty array gives a zero-length records
            // array.
            if (record_info != null)
            {
                records = new RecordRelaion[record_info.Length];
                for (int i = 0; i < records.Length; i++)
                {
                    RelationLink card = Object.Instantiate(prefab_record);
                    RecordRelaion card_detail = new RecordRelaion(card);
                    card_detail.SetEventDelegate<InterEvent>(OnInterEvent);
                    card_detail.SetRecoerd(record_info[i]);
                    Transform trans = card_detail.GetGameObject().transform;
                    // The flag is true only for the last card (with 3 records only i == 2), so the
                    // grid sorts once after the whole batch is added.
                    grid.AddChild(trans, i == records.Length - 1);
                    // Scale is reset to one after parenting so the card is not resized by the
                    // grid's scale.
                    trans.localScale = UnityEngine.Vector3.one;
                    records[i] = card_detail;
                }
            }
            // Repositions grid and scroll view for the new card set, including when it is empty.
            UITool.ResetGrid(scroll, grid);
        }

        public enum InterEvent { Replay }
        /// <summary>
        /// objs[0] is the RecordInfo the card passed, forwarded unchanged as the Event.Replay
        /// payload.
        /// </summary>
        private void OnInterEvent(InterEvent evt, params object[] objs)
        {
            CallEvent(Event.Replay, objs[0]);
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
        }

        internal void ShowRecordList(IDictionary dic)
        {
            // A value that is not an IList gives null here, so the list is shown empty.
            IList list = dic["sqlgames"] as IList;
            RecordInfo[] infos = null;
            if (list != null)
            {
                infos = new RecordInfo[list.Count];
                for (int i = 0; i < list.Count; i++)
                {
                    // An element that is not an IDictionary reaches the RecordInfo constructor as
                    // null.
                    infos[i] = new RecordInfo(list[i] as IDictionary);
                }
            }
            ShowRecordList(infos);
        }

        /// <summary>
        /// One record card; links 0-5 are the win/fail sprite, time label, identity sprite, role
        /// label, mode label and detail button.
        /// </summary>
        public class RecordRelaion : RelationView
        {
            UISprite sprite_win_fail;
            UILabel label_time;
            UISprite sprite_identify;
            UILabel label_role;
            UILabel label_mode;
            GameObject btn_detail;

            RecordInfo record;

            public RecordRelaion(RelationLink link)
                : base(link)
            {
                sprite_win_fail = link.GetLinkComponent<UISprite>(0);
                label_time = link.GetLinkComponent<UILabel>(1);
                sprite_identify = link.GetLinkComponent<UISprite>(2);
                label_role = link.GetLinkComponent<UILabel>(3);
                label_mode = link.GetLinkComponent<UILabel>(4);
                btn_detail = link.GetLinkObject(5);

                UITool.RegistClickFun(btn_detail, OnDetailClick);
            }

            private void OnDetailClick(GameObject go)
            {
                CallEvent(InterEvent.Replay, record);
            }

            /// <summary>
            /// Keeps the record for the detail button and fills every field; record and record.mode
            /// must be non-null.
            /// </summary>
            public void SetRecoerd(RecordInfo record)
            {
                this.record = record;
                AtlasDictionary.SetSprite(sprite_win_fail, record.win ? "Sprite_Record_Win" : "Sprite_Record_Fail");
                AtlasDictionary.SetSprite(sprite_identify, WolfResTool.GetSpriteIdentify(record.role));
                UITool.SetText(label_time, record.time);
                UITool.SetText(label_role, GetModeRole(record.mode.roles));
                UITool.SetText(label_mode, GetModeCamp(record.mode));
            }

            private string GetModeCamp(MatchMode mode)
            {
                // Player count, then 人, then the camp text for the mode type; a count of 9 gives
                // "9人" followed by that text.
                return string.Format("{0}人{1}", mode.GetRoleCount(), WolfParse.GetModeCamp(mode.type));
            }

            /// <summary>
            /// roles is indexed by Role enum value and holds a count per role; zero counts are
            /// skipped, a count of one shows the title alone, larger counts show title x count.
            /// </summary>
            private string GetModeRole(int[] roles)
            {
                string res = string.Empty;
                int char_num = 0;
                for (int i = 0; i < roles.Length; i++)
                {
                    WolfPlayer.Role rtype = (WolfPlayer.Role)i;
                    if (roles[i] == 0) continue;
                    string role_name;
                    if (roles[i] == 1)
                        role_name = WolfParse.GetRoleTitle(rtype);
                    else
                        role_name = string.Format("{0}x{1}", WolfParse.GetRoleTitle(rtype), roles[i]);
                    // char_num adds the name length plus 2 per entry and starts a new line once it
                    // reaches 15; names of length 4 then 9 give 6 then 17, so a break follows the
                    // second.
                    char_num += role_name.Length;
                    res = res + role_name + "   ";
                    res = res + "  ";
                    char_num += 2;
                    if (char_num >= 15)
                    {
                        res += "\n";
                        char_num = 0;
                    }
                }
                return res;
            }
        }
    }
}
