/*
 * Character creation form: the player picks an avatar from a looping list with arrow buttons,
 * picks male or female and enters a nickname. The create button raises the Create event with a new
 * WolfPlayerInfo, which GetCreateInfo returns afterwards, and clicking the avatar raises Icon with
 * the current icon name. ShowCreate fills the icon list and must run before any arrow, avatar or
 * create click, since those index the list.
 */
namespace com.telsaren.wolf.lobbyui
{
    using com.brabenor.ui;
    using com.priroria.relation;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using com.brabenor.tool;

    public class CreateCharactorRelation : RelationView
    {

        public enum Event
        {
            Create,
            Icon,
        }

        UITexture icon;
        GameObject btn_arrow_left;
        GameObject btn_arrow_right;
        GameObject btn_male;
        GameObject btn_female;
        GameObject go_male_select;
        GameObject go_female_select;
        UIInput input_nickname;
        GameObject btn_create;

        List<string> icon_list;
        bool male;
        public int curr_icon_index;
        WolfPlayerInfo info_create;

        public CreateCharactorRelation(RelationLink list)
            : base(list)
        {
            icon = list.GetLinkComponent<UITexture>(0);
            btn_arrow_left = list.GetLinkObject(1);
            btn_arrow_right = list.GetLinkObject(2);
            btn_male = list.GetLinkObject(3);
            btn_female = list.GetLinkObject(4);
            go_male_select = list.GetLinkObject(5);
            go_female_select = list.GetLinkObject(6);
            input_nickname = list.GetLinkComponent<UIInput>(7);
            btn_create = list.GetLinkObject(8);

            UITool.RegistClickFun(btn_create, OnCreateClick);
            UITool.RegistClickFun(btn_arrow_left, OnArrowLeft);
            UITool.RegistClickFun(btn_arrow_right, OnArrowRight);
            UITool.RegistClickFun(icon.gameObject, OnAvatarClick);
            UITool.RegistClickFun(btn_male, OnMaleClick);
            UITool.RegistClickFun(btn_female, OnFemaleClick);

            // Male is the default choice, and the icon list stays empty until ShowCreate.
            SetMale(true);
            icon_list = new List<string>();
        }

        void OnMaleClick(GameObject go)
        {
            SetMale(true);
        }

        private void SetMale(bool p)
        {
            male = p;
            go_male_select.SetActive(p);
            go_female_select.SetActive(!p);
        }

        void OnFemaleClick(GameObject go)
        {
            SetMale(false);
        }

        void OnAvatarClick(GameObject go)
        {
            CallEvent(Event.Icon, icon_list[curr_icon_index]);
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
        }

        void OnArrowRight(GameObject go)
        {
            int index = curr_icon_index + 1;
            // Wraps past the end, e.g. with 4 icons index 3 moves to 0.
            if (index >= icon_list.Count)
            {
                index = 0;
            }

            SetIcon(index);
        }

        private void SetIcon(int p)
        {
            curr_icon_index = p;
            WolfResTool.SetTexture(icon, icon_list[p]);
        }

        void OnArrowLeft(GameObject go)
        {
            int index = curr_icon_index - 1;
            // Wraps before the start, e.g. with 4 icons index 0 moves to 3.
            if (index < 0)
            {
                index = icon_list.Count - 1;
            }
            SetIcon(index);
        }

        void OnCreateClick(GameObject go)
        {
            string nick_name = input_nickname.value;

            // Only null or empty nicknames are refused with a message box; a name made of spaces
            // passes.
            if (string.IsNullOrEmpty(nick_name))
            {
                MessageTool.MessageBox("请输入昵称");
                return;
            }

            // Stored so that GetCreateInfo returns this same object after the event.
            info_create = new WolfPlayerInfo(nick_name, male, icon_list[curr_icon_index], "a");
            CallEvent(Event.Create, info_create);
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
        }

        void Update()
        {
        }

        internal WolfPlayerInfo GetCreateInfo()
        {
            return info_create;
        }

        internal void ShowCreate(string sugg_icon)
        {
            Show();
            icon_list.Clear();
            // Icons come from WolfResTool for the suggested icon; the first is shown and the
            // nickname is cleared, and an empty result makes SetIcon(0) throw.
            string[] icons = WolfResTool.GetSelectableIcons(sugg_icon);
            icon_list.AddRange(icons);
            SetIcon(0);
            input_nickname.value = string.Empty;
        }

        internal void SetIconEx(string p)
        {
            // A known icon is selected where it is; an unknown one is put at the front and
            // selected, e.g. "c" on [a, b] gives [c, a, b] at index 0.
            int index = icon_list.IndexOf(p);
            if (index >= 0)
            {
                SetIcon(index);
            }
            else
            {
                icon_list.Insert(0, p);
                SetIcon(0);
            }
        }
    }
}
