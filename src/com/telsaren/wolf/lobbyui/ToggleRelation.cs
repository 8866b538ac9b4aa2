/*
 * Wraps one NGUI toggle and its label, found through link slots 0 and 1, as an indexed choice in a
 * toggle group; every change of the toggle's state calls the registered function with that index.
 */
using UnityEngine;
using com.priroria.relation;
using com.brabenor.ui;

namespace com.telsaren.wolf.lobbyui
{
    public class ToggleRelation : RelationView
    {
        public delegate void OnToggleSelect(int index);

        private UIToggle toggle;
        private UILabel label;
        private OnToggleSelect select_fun;
        private int index;

        public ToggleRelation(RelationLink list)
            : base(list)
        {
            toggle = list.GetLinkComponent<UIToggle>(0);
            label = list.GetLinkComponent<UILabel>(1);
            EventDelegate.Add(toggle.onChange, OnToggleChange);
        }

        private void OnToggleChange()
        {
            // Runs on both checking and unchecking; RegistSelect must come first since select_fun
            // is called without a null check.
            select_fun(index);
        }

        public void SetLabel(int index, string text, int group)
        {
            // Names the object by index, for example Toggle_2, and puts the toggle in the given
            // group, where checking one unchecks the others.
            GetGameObject().name = "Toggle_" + index;
            this.index = index;
            UITool.SetText(label, text);
            toggle.group = group;
        }

        public void RegistSelect(OnToggleSelect select_fun)
        {
            this.select_fun = select_fun;
        }

        public void SetSelected(bool v)
        {
            toggle.Set(v);
        }

        internal bool IsSelected()
        {
            return toggle.value;
        }

        internal void SetSelecteable(bool p)
        {
            Debug.Log("-----------------------Toggle  SetSelecteable:" + p + "   " + toggle.gameObject);
            // Enables or disables the toggle as a button through UITool.
            UITool.SetButtonState(toggle.gameObject, p);
        }
    }
}
