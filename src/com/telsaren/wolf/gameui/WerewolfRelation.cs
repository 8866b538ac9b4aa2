/*
 * Night panel for werewolves. ShowWerewolf shows the panel and toggles the waiver button, which
 * raises KillerEvent.Waiver. ShowWerewolfTarget lists each wolf's chosen target as text.
 */
using System.Collections.Generic;
using UnityEngine;
using com.telsaren.wolf.gameui;
using com.brabenor.tool;
using com.brabenor.ui;
using com.priroria.relation;

namespace com.telsaren.wolf.gameui
{
    public class WerewolfRelation : RelationView
    {
        private GameObject btn_waiver;

        private UILabel label_target;

        public WerewolfRelation(RelationLink link)
            : base(link)
        {
            btn_waiver = link.GetLinkObject(0);
            label_target = link.GetLinkComponent<UILabel>(1);
            UITool.RegistClickFun(btn_waiver, OnWaiver);
        }

        private void OnWaiver(GameObject go)
        {
            CallEvent(KillerEvent.Waiver);
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
        }

        internal void ShowWerewolf(bool p)
        {
            Show();
            // The panel is shown even when p is false, and then only the waiver button is hidden.
            btn_waiver.SetActive(p);
        }

        /// <summary>
        /// 展示狼人的击杀目标
        /// </summary>
        internal void ShowWerewolfTarget(Dictionary<int, int> dic_target)
        {
            string text = string.Empty;
            foreach (var v in dic_target)
            {
                // A negative value means that wolf has no target, so it gets no line.
                if (v.Value >= 0)
                {
                    // Seats are zero-based, so both are shown plus one. An entry {2: 4} becomes
                    // the line for player 3 wanting to kill player 5.
                    text += string.Format("[{0}号]玩家想要杀{1}号\n", v.Key + 1, v.Value+1);
                }
            }

            // An empty or all-negative dictionary clears the label.
            UITool.SetText(label_target, text);
        }
    }
}
