/*
 * Holds the hunter's single waiver button: clicking it raises HunterEvent.Waiver and plays the
 * shared click sound, and ShowButton shows or hides it.
 */
using UnityEngine;

namespace com.telsaren.wolf.gameui
{
    public class HunterRelation : com.priroria.relation.RelationView
    {

        GameObject btn_waiver;
        public HunterRelation(com.priroria.relation.RelationLink link) : base(link)
        {
            btn_waiver = link.GetLinkObject(0);
            com.brabenor.ui.UITool.RegistClickFun(btn_waiver, OnWaiver);
        }

        void OnWaiver(GameObject go)
        {
            CallEvent(HunterEvent.Waiver);
            com.brabenor.tool.DataManager.Get<com.brabenor.tool.EventManager<ShareEvent>>("event_share")
                    .CallEvent(ShareEvent.ClickSound);
        }

        /// <summary>
        /// Toggles only the waiver button, not the view.
        /// </summary>
        internal void ShowButton(bool p)
        {
            btn_waiver.gameObject.SetActive(p);
        }
    }
}
