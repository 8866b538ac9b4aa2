/*
 * Shows the guard's night prompt. ShowGuard makes the view visible and fills the label with either
 * the previously guarded seat or a plain prompt to choose someone. ShowGuardEnd hides the label
 * and the waiver button again. Clicking waiver raises GuardEvent.NoGuard and plays the shared
 * click sound.
 */
using UnityEngine;

namespace com.telsaren.wolf.gameui
{
    public class GuardRelation : com.priroria.relation.RelationView
    {

        GameObject btn_waiver ;
        UILabel label_guard;

        public GuardRelation(com.priroria.relation.RelationLink link) : base(link)
        {
            btn_waiver = link.GetLinkObject(0);
            label_guard = link.GetLinkComponent<UILabel>(1);
            com.brabenor.ui.UITool.RegistClickFun(btn_waiver, OnWaiver);
        }

        void OnWaiver(GameObject go)
        {
            CallEvent(GuardEvent.NoGuard);
            com.brabenor.tool.DataManager.Get<com.brabenor.tool.EventManager<ShareEvent>>("event_share")
                    .CallEvent(ShareEvent.ClickSound);
        }

        internal void ShowGuard(int last_guard)
        {
            Show();
            string text = string.Empty;
            // last_guard is a zero-based seat, and any negative value means there was no previous
            // guard target. The label shows the seat plus one, so 2 is displayed as seat 3.
            if (last_guard >= 0)
            {
                text = string.Format("昨晚守护的是[{0}号]玩家\n点击放弃按钮放弃使用技能", last_guard+1);
            }
            else
            {
                text = string.Format("请选择要守护的玩家\n点击放弃按钮放弃使用技能");
            }
            com.brabenor.ui.UITool.SetText(label_guard, text);
            label_guard.gameObject.SetActive(true);
            btn_waiver.SetActive(true);
        }

        /// <summary>
        /// Only the button and the label are hidden; the view itself stays shown.
        /// </summary>
        internal void ShowGuardEnd()
        {
            btn_waiver.SetActive(false);
            label_guard.gameObject.SetActive(false);
        }
    }
}
