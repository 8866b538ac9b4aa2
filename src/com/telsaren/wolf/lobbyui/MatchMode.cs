/*
 * Builds a match setup dialog with two groups of mode toggles and sends the chosen combination out
 * as one string. The constructor creates one toggle per entry of the fixed `modes_1` and `modes_2`
 * arrays, wraps each group in a `ModeSelection`, and preselects index 1 in each. On Match, the two
 * selection flags become a `"normal|players|view"` string raised with `Event.Match`.
 */
using UnityEngine;
using com.priroria.relation;
using com.brabenor.ui;
namespace com.telsaren.wolf.lobbyui
{
    public class MatchModeRelation : RelationView
    {
        public enum Event
        {
            Match, Close
        }

        class MatchMode
        {
            public string key;
            public string title;
            public MatchMode(string key, string title)
            {
                this.key = key;
                this.title = title;
            }
        }

        UIScrollView scroll_view;
        UIGrid grid;
        GameObject prefab_character;
        GameObject btn_match;
        GameObject btn_cancel;
        GameObject btn_back;
        RelationLink prefab_toggle;
        Transform pos_mode_1;
        Transform pos_mode_2;
        Transform root_unused;

        MatchMode[] modes_1;
        MatchMode[] modes_2;

        ModeSelection select_1;
        ModeSelection select_2;
        public MatchModeRelation(RelationLink list) : base(list)
        {
            this.scroll_view = list.GetLinkComponent<UIScrollView>(0);
            this.grid = list.GetLinkComponent<UIGrid>(1);
            this.prefab_character = list.GetLinkObject(2);
            this.btn_match = list.GetLinkObject(3);
            this.btn_cancel = list.GetLinkObject(4);
            this.btn_back = list.GetLinkObject(5);
            this.root_unused = list.GetLinkComponent<Transform>(6);
            this.prefab_toggle = list.GetLinkList(7);
            this.pos_mode_1 = list.GetLinkComponent<Transform>(8);
            this.pos_mode_2 = list.GetLinkComponent<Transform>(9);

            UITool.RegistClickFun(this.btn_match, OnMatchGame);
            UITool.RegistClickFun(this.btn_cancel, OnCloseClick);
            UITool.RegistClickFun(this.btn_back, OnCloseClick);

            modes_1 = new MatchMode[2];
            modes_1[0] = new MatchMode("9", "9人局   (新手模式)");
            modes_1[1] = new MatchMode("12", "12人局   (新手模式)");

            modes_2 = new MatchMode[2];
            modes_2[0] = new MatchMode("avatar", "3D-Avatar模式");
            modes_2[1] = new MatchMode("video", "视频模式");

            ToggleRelation[] toggle_array = new ToggleRelation[modes_1.Length];
            for (int i = 0; i < modes_1.Length; i++)
            {
                RelationLink link = GameObject.Instantiate(prefab_toggle);
                link.transform.parent = pos_mode_1;
                link.transform.localScale = Vector3.one;
                // Toggles in the first group stack downward, 100 units apart; the second group
                // below is laid out sideways, 300 units apart.
                link.transform.localPosition = new Vector3(0, -100 * i, 0);
                toggle_array[i] = new ToggleRelation(link);
                toggle_array[i].SetLabel(i, modes_1[i].title, 1);
            }
            this.select_1 = new ModeSelection(0, toggle_array, OnModeSelect);
            select_1.SetSelect(1);
            ToggleRelation[] toggle_array2 = new ToggleRelation[modes_2.Length];
            for (int i = 0; i < modes_2.Length; i++)
            {
                RelationLink link = GameObject.Instantiate(prefab_toggle);
                link.transform.parent = pos_mode_2;
                link.transform.localScale = Vector3.one;
                link.transform.localPosition = new Vector3(300 * i, 0, 0);
                toggle_array2[i] = new ToggleRelation(link);
                toggle_array2[i].SetLabel(i, modes_2[i].title, 2);
            }
            root_unused.gameObject.SetActive(false);
            // Passing 0 and 1 as the first argument tells the two groups apart, and both groups
            // report through the same `OnModeSelect`.
            select_2 = new ModeSelection(1, toggle_array2, OnModeSelect);
            select_2.SetSelect(1);
        }

        void OnModeSelect(int index, int toggle)
        {

        }

        void OnGameModeSelect(int index)
        {

        }

        void OnCloseClick(GameObject go)
        {
            Hide();
        }

        /// <summary>
        /// Hides the dialog and then raises `Event.Match` with the mode string.
        /// </summary>
        void OnMatchGame(GameObject go)
        {
            Hide();
            int flag_1 = select_1.GetSelectFlag();
            int flag_2 = select_2.GetSelectFlag();
            string mode = "normal";
            mode += "|";
            // Only the low bit of each flag matters. For example, `flag_1` = 1 and `flag_2` = 2
            // give `"normal|9|video"`; a clear low bit selects `"12"` or `"video"`.
            mode += ((flag_1 & 1) == 1) ? "9" : "12";
            mode += "|";
            mode += ((flag_2 & 1) == 1) ? "avatar" : "video";
            CallEvent<Event>(Event.Match, mode);
        }

        /// <summary>
        /// Each time the dialog is enabled, toggle 1 of the second group is made unselectable
        /// again.
        /// </summary>
        public override void OnEnable()
        {
            base.OnEnable();
            ToggleRelation toggle = select_2.GetToggle(1);
            toggle.SetSelecteable(false);
        }
    }
}
