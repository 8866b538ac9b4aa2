/*
 * Builds a drop-down from NGUI parts found through a RelationLink: a value label, a clipped scroll
 * view, a grid, a background and an item prefab. Clicking the control opens the list; SetItems
 * clones one SelectRelation per text, and a click on a row reports its index through an
 * InterEvent, which stores it, calls the delegate, updates the label and closes the list. Each
 * update closes the list when the selected UI object has changed to something that is not a row
 * button, so SetItems and SetDelegate must be called before the list is used.
 */
using UnityEngine;
using com.priroria.relation;
using System;
using com.brabenor.tool;

namespace com.brabenor.ui
{
    public class PoplistRelation : RelationView
    {
        /// <summary>
        /// One row of the list: link slot 0 is its label and slot 1 its button, and a button click
        /// raises Select carrying the row's index.
        /// </summary>
        private class SelectRelation : RelationView
        {
          

            private UILabel label;
            private GameObject btn;
            private int index;

            public SelectRelation(RelationLink link)
                : base(link)
            {
                label = link.GetLinkComponent<UILabel>(0);
                btn = link.GetLinkObject(1);
                UITool.RegistClickFun(btn, OnClick);
            }

            private void OnClick(GameObject go)
            {
                // index is the value last given by SetText; the event reaches the handler set with
                // SetEventDelegate.
                CallEvent<InterEvent>(InterEvent.Select, index);

                // Also raises ClickSound on the shared event manager registered under
                // "event_share".
                DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
            }

            internal void Destroy()
            {
                // DestroyImmediate removes the row at once, so the grid reset later in the same
                // SetItems call no longer sees it.
                UnityEngine.Object.DestroyImmediate(GetGameObject());
            }

            internal void SetText(string text, int index)
            {
                UITool.SetText(label, text);
                this.index = index;
            }

            /// <summary>
            /// Matches only the button object itself, not its children.
            /// </summary>
            internal bool IsSelected(GameObject gameObject)
            {
                return btn == gameObject;
            }
        }

        public delegate void OnPoplistSelect(int index);
      

        private UILabel label_value;
        //弹框
        private UIScrollView scroll;
        private UIGrid grid;
        private OnPoplistSelect fun;
        private UISprite sprite_bg;
        private RelationLink prefab_select;
        private UIPanel panel_clip;
        /// <summary>
        /// Object selected when the list opened; a later different selection that is not a row
        /// button closes the list.
        /// </summary>
        private GameObject mSelection;

        //最大行数
        public int max_line;
        private SelectRelation[] items;

        private String[] itmes_text;
        /// <summary>
        /// Index of the chosen item; 0 until a row is picked or SetSelect finds its text.
        /// </summary>
        private int select = 0;

        private enum InterEvent
        {
            Select
        }

        public PoplistRelation(RelationLink link)
            : base(link)
        {
            label_value = link.GetLinkComponent<UILabel>(0);
            scroll = link.GetLinkComponent<UIScrollView>(1);
            // The scroll view and its clipping panel share link slot 1.
            panel_clip = link.GetLinkComponent<UIPanel>(1);
            grid = link.GetLinkComponent<UIGrid>(2);
            sprite_bg = link.GetLinkComponent<UISprite>(3);
            prefab_select = link.GetLinkList(4);
            UITool.RegistClickFun(GetGameObject(), OnClick);

            // The list starts hidden; only a click on the control opens it.
            ShowList(false);
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            CloseIfUnselected();
        }

        private void ShowList(bool b)
        {
            sprite_bg.gameObject.SetActive(b);
            scroll.gameObject.SetActive(b);
            if (b)
            {
                UITool.ResetGrid(scroll, grid);
                // Remembers the object selected at opening time, normally the control just
                // clicked, so the next update does not close the list straight away.
                mSelection = (UICamera.selectedObject);
            }
        }

        /// <summary>
        /// 点击其他区域则关闭
        /// </summary>
        private void CloseIfUnselected()
        {
            // Both tests are needed: the selection must have moved away from the opening object
            // and must not be one of the row buttons.
            if (mSelection != (UICamera.selectedObject) && IsNotInSelect(UICamera.selectedObject))
            {
                CloseSelf();
            }
        }

        private bool IsNotInSelect(GameObject gameObject)
        {
            for (int i = 0; i < items.Length; i++)
            {
                if (items[i].IsSelected(gameObject))
                    return false;
            }
            return true;
        }

        public void CloseSelf()
        {
            ShowList(false);
            mSelection = null;
        }


        public override void OnDisable()
        {
            base.OnDisable();
        }

        private void OnClick(GameObject go)
        {
            ShowList(true);
        }

        public void SetMaxLine(int line)
        {
            // Example: 3 lines of a 30-pixel label give height 90, a background of 110 and a clip
            // region centred at y -25 (-45 + 20).
            int width = sprite_bg.width;
            int height = label_value.height * line;

            sprite_bg.height = height + 20;
            panel_clip.baseClipRegion = new Vector4(0f, -height * 0.5f + 20, width, height);
        }

        
        public override void OnEnable()
        {
            base.OnEnable();
        }

        public void SetItems(String[] itmes_text)
        {
            this.itmes_text = itmes_text;
            // At most three rows are visible; longer lists scroll inside the clip region.
            SetMaxLine(itmes_text.Length >= 3 ? 3 : itmes_text.Length);
            int width = sprite_bg.width;

            // Rows from an earlier call are destroyed before the new ones are built.
            if (items != null)
            {
                for (int i = 0; i < items.Length; i++)
                {
                    items[i].Destroy();
                }
            }


            UITool.ResetGrid(scroll, grid);
            items = new SelectRelation[itmes_text.Length];
            for (int i = 0; i < itmes_text.Length; i++)
            {
                RelationLink link_item = GameObject.Instantiate(prefab_select);
                SelectRelation sr = new SelectRelation(link_item);
                sr.SetText(itmes_text[i], i);
                sr.SetEventDelegate<InterEvent>(OnInterEvent);
                // The second argument is true only for the last row added.
                grid.AddChild(link_item.transform, i == itmes_text.Length - 1);
                link_item.transform.localScale = Vector3.one;
                items[i] = sr;
            }
        }

        private void OnInterEvent(InterEvent evt, params object[] objs)
        {
            // objs[0] is the row's index sent by SelectRelation.OnClick.
            int index = (int)objs[0];
            select = index;
            // fun is called without a null check, so SetDelegate must come before any row click.
            fun(index);
            ShowList(false);
            UITool.SetText(label_value, itmes_text[index]);
        }

        internal void SetDelegate(OnPoplistSelect fun)
        {
            this.fun = fun;
        }

        internal void SetSelect(String p)
        {
            // The label shows p even when it is not an item; IndexOf then returns -1, which the
            // next line clamps to the first item.
            label_value.text = p;
            // The stored index follows the shown item, so a list left untouched sends what it shows.
            select = Math.Max(0, Array.IndexOf(itmes_text, p));
        }

        internal int GetSelect()
        {
            return select;
        }
    }
}
