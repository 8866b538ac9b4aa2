/*
 * Shows a friend-permission dialog with two separate three-way choosers, each a nested
 * PermissionsRelation that marks its choice by moving one shared marker sprite under the chosen
 * button. UpdatePermissionData sets both choosers before the dialog is used. The close and back
 * buttons only hide the dialog. The confirm button raises Event.Sure with both current choices,
 * plays the shared click sound and then hides.
 */
using UnityEngine;
using com.priroria.relation;
using com.brabenor.ui;
using com.brabenor.tool;

namespace com.telsaren.wolf.lobbyui
{
    public class Friend_PermissionsRelation :RelationView
    {
        GameObject btn_close;
        GameObject btn_back;
        GameObject btn_sure;
        /// <summary>
        /// Chooser built from link list 3; its choice is the second argument of Event.Sure.
        /// </summary>
        PermissionsRelation good_friends;
        /// <summary>
        /// Chooser built from link list 4; its choice is the third argument of Event.Sure.
        /// </summary>
        PermissionsRelation macking_friends;


        public Friend_PermissionsRelation(RelationLink list)
            :base(list)
        {
            btn_close = list.GetLinkObject(0);
            btn_back  = list.GetLinkObject(1);
            btn_sure  = list.GetLinkObject(2);
            good_friends = new PermissionsRelation(list.GetLinkList(3));
            macking_friends = new PermissionsRelation(list.GetLinkList(4));
            UITool.RegistClickFun(btn_close , OnCloseClick);
            UITool.RegistClickFun(btn_back  , OnCloseClick);
            UITool.RegistClickFun(btn_sure  , OnSureClick);

        }
        void OnCloseClick(GameObject go)
        {
            Hide();
        }

        void OnSureClick(GameObject go)
        {
            // The choices are read at click time, so they include any clicks made after
            // UpdatePermissionData.
            CallEvent(Event.Sure, good_friends.GetCurrSelect(), macking_friends.GetCurrSelect());
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
            Hide();
        }
      
        /// <summary>
        /// 更新权限数据
        /// </summary>
        public void UpdatePermissionData(int permission,int IPermission)
        {
            good_friends.Show(permission);
            macking_friends.Show(IPermission);
        }

        /// <summary>
        /// Three buttons, at link indices 0 to 2, map to choices 0, 1 and 2. Index 3 is the marker
        /// sprite that shows the current choice.
        /// </summary>
        public class PermissionsRelation
        {
            GameObject btn_anynoe;
            GameObject btn_verify;
            GameObject btn_forbid;
            GameObject sprite_select;

            /// <summary>
            /// Starts at 0 before any click or Show, even if the marker sprite is placed elsewhere
            /// in the scene.
            /// </summary>
            int curr_select;
            public PermissionsRelation(RelationLink list)
            {
                btn_anynoe = list.GetLinkObject(0);
                btn_verify = list.GetLinkObject(1);
                btn_forbid = list.GetLinkObject(2);
                sprite_select = list.GetLinkObject(3);
                UITool.RegistClickFun(btn_anynoe, OnAnyOneClick);
                UITool.RegistClickFun(btn_verify, OnVerifyClick);
                UITool.RegistClickFun(btn_forbid, OnForbidClick);
            }

            void OnAnyOneClick(GameObject go)
            {
                SetSprite(0);
            }
            void OnVerifyClick(GameObject go)
            {
                SetSprite(1);
            }
            void OnForbidClick(GameObject go)
            {
                SetSprite(2);
            }
            /// <summary>
            /// The marker is reparented to the chosen button and then centred on it by zeroing its
            /// local position. A value outside 0 to 2 is still stored and returned by
            /// GetCurrSelect. In that case the marker keeps its parent but is re-centred on it.
            /// </summary>
            void SetSprite(int select)
            {
                curr_select = select;
                switch (curr_select)
                {
                    case 0:
                        sprite_select.transform.parent = btn_anynoe.transform;
                        break;
                    case 1:
                        sprite_select.transform.parent = btn_verify.transform;
                        break;
                    case 2:
                        sprite_select.transform.parent = btn_forbid.transform;
                        break;
                }
                sprite_select.transform.localPosition = Vector3.zero;
            }
            public void Show(int select)
            {
                SetSprite(select);
            }

            public int GetCurrSelect()
            {
                return curr_select;
            }

        }

        public enum Event
        {
            Info,
            Sure,
        }
    }
}
