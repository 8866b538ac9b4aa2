/*
 * Voting panel whose only control is a waiver button. A click raises VoteWolfEvent.Waiver and
 * plays the shared click sound, and ShowButton shows or hides the button.
 */
using com.priroria.relation;
using com.brabenor.ui;
using UnityEngine;
using com.telsaren.wolf.gameui;
using com.brabenor.tool;


namespace com.telsaren.wolf.gameui
{
    //投票狼人UI
    public class VoteWolfRelation : RelationView
    {
        private GameObject btn_waiver;

        public VoteWolfRelation(RelationLink link)
            : base(link)
        {
            btn_waiver = link.GetLinkObject(0);
            UITool.RegistClickFun(btn_waiver, OnWaiver);
        }

        private void OnWaiver(GameObject go)
        {
            CallEvent(VoteWolfEvent.Waiver);
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
        }

        internal void ShowButton(bool active)
        {
            btn_waiver.SetActive(active);
        }
    }
}
