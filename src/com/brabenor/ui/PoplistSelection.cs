/*
 * Wraps an NGUI UIPopupList so callers work with item indices: each change of the popup's value is
 * turned into that value's position in its item list, stored, and passed to the registered
 * delegate if one is set.
 */
using UnityEngine;

namespace com.brabenor.ui
{
    public class PoplistSelection
    {
        public delegate void OnPoplistSelect(int index);

        private OnPoplistSelect fun;
        private UIPopupList poplist;
        private int select = 0;

        public PoplistSelection(UIPopupList poplist)
        {
            this.poplist = poplist;
            EventDelegate.Add(poplist.onChange, OnPopChange);
        }

        public void SetItems(params string[] items)
        {
            poplist.Clear();
            for (int i = 0; i < items.Length; i++)
            {
                poplist.AddItem(items[i]);
            }
            // items must hold at least one entry, since the first one becomes the shown value.
            poplist.value = items[0];
        }

        public void SetDelegate(OnPoplistSelect fun)
        {
            this.fun = fun;
        }

        private void OnPopChange()
        {
            // A value not among the items gives -1.
            int value = poplist.items.IndexOf(poplist.value);
            select = value;
            if (fun != null)
                fun(select);
        }
        public int GetSelect()
        {
            return select;
        }

        internal void SetSelect(string p)
        {
            poplist.value = p;
            // Called directly after the assignment so the stored index and the delegate follow p
            // here as well as through onChange.
            OnPopChange();
        }
    }
}
