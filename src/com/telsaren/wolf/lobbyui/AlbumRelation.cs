/*
 * Drives an album picker panel: a pooled grid of icon items, a selection marker that moves between
 * them, and close, upload and confirm buttons. The constructor reads eight linked slots and
 * registers the clicks. ShowAlbum shows the panel and rebuilds the grid from the icons WolfResTool
 * returns for the login's suggested icon. It then moves the selection to the default icon if that
 * icon is in the grid. Item clicks come back through OnPickEvent, which records the chosen info.
 * Sure and Upload raise Modify and Upload through the base event delegate.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using com.priroria.relation;

using com.brabenor.tool;
using com.brabenor.ui;

namespace com.telsaren.wolf.lobbyui
{
    public class AlbumRelation : RelationView
    {
        GameObject prefab_albumpick;
        UIScrollView scroll;
        UIGrid grid;
        GameObject btn_close;
        GameObject btn_upload;
        GameObject btn_sure;
        Transform select;
        Transform root_unused;

        ObjectPoolExtend<AlbumPickRelation> pool;

        List<AlbumPickRelation> list_pick = new List<AlbumPickRelation>();

        string curr_albumpick;

        public enum Event
        {
            Modify,
            Upload,
        }

        enum PickEvent
        {
            Select,
        }

        public AlbumRelation(RelationLink link)
            : base(link)
        {
            // The slot order is fixed: 0 item prefab, 1 scroll view, 2 grid, 3 to 5 close, upload
            // and sure buttons, 6 selection marker, 7 parent for unused items.
            prefab_albumpick = link.GetLinkObject(0);
            scroll = link.GetLinkComponent<UIScrollView>(1);
            grid = link.GetLinkComponent<UIGrid>(2);
            btn_close = link.GetLinkObject(3);
            btn_upload = link.GetLinkObject(4);
            btn_sure = link.GetLinkObject(5);
            select = link.GetLinkComponent<Transform>(6);
            root_unused = link.GetLinkComponent<Transform>(7);

            UITool.RegistClickFun(btn_close, OnCloseClick);
            UITool.RegistClickFun(btn_upload, OnUploadClick);
            UITool.RegistClickFun(btn_sure, OnSureClick);

            // The pool builds items through OnCreatePick and reports item state changes to
            // PoolState.
            pool = new ObjectPoolExtend<AlbumPickRelation>(12, 
                20, 
                root_unused, 
                prefab_albumpick, 
                OnCreatePick, 
                PoolState,
                0);

            // Hiding the unused parent keeps spare pooled items out of view.
            root_unused.gameObject.SetActive(false);
        }

        void Init(string sugg_img)
        {
            // Recycling everything first stops repeated ShowAlbum calls from stacking items. If no
            // icons come back, curr_albumpick keeps its earlier value.
            pool.RecycleAll();
            list_pick.Clear();

            string[] icon_infos = WolfResTool.GetSelectableIcons(sugg_img);
            if (icon_infos != null)
            for (int i = 0, imax = icon_infos.Length; i < imax; i++)
            {
                AlbumPickRelation pick = pool.Spawn();
                pick.SetAlbumPick(icon_infos[i]);
                pick.SetEventDelegate<PickEvent>(OnPickEvent);
                grid.AddChild(pick.GetGameObject().transform, i == imax - 1);

                // The first icon is the default selection. For icons a, b and c, a stays selected
                // until ShowAlbum or a click changes it.
                if (i == 0)
                {
                    curr_albumpick = icon_infos[i];
                    SetSelectSpriteTransform(pick.GetGameObject().transform);
                }

                list_pick.Add(pick);
            }
            grid.Reposition();
            scroll.ResetPosition();
        }

        void SetSelectSpriteTransform(Transform trans)
        {
            if (select != null && trans != null)
            {
                // Reparenting the marker to the item and zeroing its local position puts the
                // marker on that item.
                select.parent = trans;
                select.localPosition = Vector3.zero;
            }
        }

        void OnPickEvent(PickEvent evt, params object[] objs)
        {
            switch (evt)
            {
                case PickEvent.Select:
                    // objs[0] is the clicked item itself, because AlbumPickRelation.OnClick passes
                    // this.
                    AlbumPickRelation pick = (AlbumPickRelation)objs[0];
                    curr_albumpick = pick.GetAlbumPickInfo();
                    SetSelectSpriteTransform(pick.GetGameObject().transform);
                    break;
            }
        }
        public void ShowAlbum(string default_icon)
        {
            Show();
            string sugg_icon = DataManager.Get<LoginInfo>("login_data").sugg_icon;
            Init(sugg_icon);

            // If default_icon is not among the icons, the first icon stays selected.
            AlbumPickRelation pick = GetPickRelation(default_icon);
            if (pick != null)
            {
                curr_albumpick = pick.GetAlbumPickInfo();
                SetSelectSpriteTransform(pick.GetGameObject().transform);
            }
        }

        public string GetCurrAlbumInfo()
        {
            return curr_albumpick;
        }

        AlbumPickRelation GetPickRelation(string icon)
        {
            for (int i = 0; i < list_pick.Count; i++)
            {
                // Items with null info are skipped. The match is plain string equality.
                if(list_pick[i].GetAlbumPickInfo() != null && list_pick[i].GetAlbumPickInfo().Equals(icon))
                {
                    return list_pick[i];
                }
            }
            return null;
        }

        void OnSureClick(GameObject go)
        {
            // Sends the currently selected info with Modify. Upload carries no data.
            this.CallEvent<Event>(Event.Modify, curr_albumpick);
        }

        void OnUploadClick(GameObject go)
        {
            this.CallEvent<Event>(Event.Upload);
            DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
        }

        void OnCloseClick(GameObject go)
        {
            this.Hide();
        }

        /// <summary>
        /// The pool passes the new GameObject in objs[0]. It must carry a RelationLink for the view
        /// constructor to use.
        /// </summary>
        AlbumPickRelation OnCreatePick(int tag, params object[] objs)
        {
            GameObject go = (GameObject)objs[0];
            RelationLink list = go.GetComponent<RelationLink>();
            AlbumPickRelation pick = new AlbumPickRelation(list);
            return pick;
        }

        /// <summary>
        /// Deactivated items move under root_unused, where they are hidden. Destroy removes their
        /// GameObject. Active needs no extra step here.
        /// </summary>
        void PoolState(PoolFunctionType type, int tag, params object[] objs)
        {
            RelationView view = (RelationView)objs[0];
            if (view != null && view.GetGameObject())
            {
                switch (type)
                {
                    case PoolFunctionType.Active:
                        break;
                    case PoolFunctionType.Deactive:
                        view.GetGameObject().transform.parent = root_unused;
                        break;
                    case PoolFunctionType.Destroy:
                        MonoBehaviour.Destroy(view.GetGameObject());
                        break;
                }
            }
        }

        /// <summary>
        /// One icon item. Its click raises PickEvent.Select with the item itself, and that event
        /// reaches OnPickEvent once Init has set the delegate.
        /// </summary>
        public class AlbumPickRelation : RelationView
        {
            UITexture texture;
            GameObject btn;

            string icon;
            string info;

            public AlbumPickRelation(RelationLink link)
                : base(link)
            {
                texture = link.GetLinkComponent<UITexture>(0);
                btn = link.GetLinkObject(0);

                UITool.RegistClickFun(btn, OnClick);
            }

            void OnClick(GameObject go)
            {
                this.CallEvent<PickEvent>(PickEvent.Select, this);
                DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
            }
            public void SetAlbumPick(string info)
            {
                this.info = info;
                // A null info gives the texture an empty name, while GetAlbumPickInfo still
                // returns null.
                WolfResTool.SetTexture(texture, this.info == null ? string.Empty : this.info);
            }

            public string GetAlbumPickInfo()
            {
                return info;
            }
        }
    }

}
