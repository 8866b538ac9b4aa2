/*
 * Shows a paged mailbox list and its two detail panels, and turns clicks inside them into outward
 * events. Rows are pooled `MailRelaion` views placed in a `UIGrid`. Pages of `page_size` mails are
 * requested through `Event.Mail_Update`, and the results are appended through `UpdateMailList`.
 * Row and panel clicks come back as `InterEvent` values to `OnInterEvent`, which updates local
 * read state and re-raises them as `Event` values. The panel remembers the acted-on mail in
 * `mail_curr`, so `OnDelete` and `OnMailRead` must follow an event that set it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.brabenor.tool;
using com.priroria.relation;
using com.brabenor.ui;
namespace com.telsaren.wolf.lobbyui
{
    /// <summary>
    /// The event delegate of each row and detail panel points at `OnInterEvent`, so every click
    /// inside the mailbox is handled in this one class.
    /// </summary>
    public class MailListRelation : RelationView
    {
        public enum Event
        {
            Read,
            Recieve,
            Mail_Update,
            Delete,
        }

        public enum InterEvent
        {
            Read,
            Close,
            Delete,
            Recieve,
        }

        /// <summary>
        /// Serves as the page length and as the end-of-list test: a reply shorter than this marks
        /// the last page.
        /// </summary>
        const int page_size = 10;
        GameObject btn_close;
        RelationLink prefab_mail;
        List<MailRelaion> mail_list;

        UIScrollView scroll;
        UIGrid grid;
        /// <summary>
        /// Hidden parent for rows that are created or recycled; the constructor deactivates it, so
        /// parked rows stay invisible.
        /// </summary>
        Transform root_unused;
        MessageContentRelation ui_message_content;
        GiftContentRelation ui_gift_content;

        /// <summary>
        /// Each row it spawns gets its `GameObject` from `OnCreate`, and `OnDeactive` sends a
        /// recycled row back under `root_unused`.
        /// </summary>
        ObjectPool<MailRelaion> pool_mails;
        /// <summary>
        /// True once a short or null page has arrived; it blocks further page requests until
        /// `ShowMailList` resets it.
        /// </summary>
        bool is_end;
        /// <summary>
        /// The mail last read, received or deleted; `OnDelete` uses it to find the row to remove.
        /// </summary>
        Mail mail_curr;
        public MailListRelation(RelationLink link) : base(link)
        {
            mail_list = new List<MailRelaion>();
            scroll = link.GetLinkComponent<UIScrollView>(0);
            grid = link.GetLinkComponent<UIGrid>(1);
            prefab_mail = link.GetLinkObject(2).GetComponent<RelationLink>();
            this.btn_close = link.GetLinkObject(3);
            this.root_unused = link.GetLinkComponent<Transform>(4);
            this.ui_message_content = new MessageContentRelation(link.GetLinkList(5));
            this.ui_message_content.Hide();
            this.ui_gift_content = new GiftContentRelation(link.GetLinkList(6));
            this.ui_gift_content.Hide();
            // Deactivating the parking root hides every row the pool creates under it before the
            // row is added to the grid.
            this.root_unused.gameObject.SetActive(false);
            UITool.RegistClickFun(this.btn_close, OnCloseClick);
            this.ui_message_content.SetEventDelegate<InterEvent>(OnInterEvent);
            this.ui_gift_content.SetEventDelegate<InterEvent>(OnInterEvent);

            this.pool_mails = new ObjectPool<MailRelaion>(
                page_size, 20,
                OnCreate, OnActive, OnDeactive, OnDestory
                );
            // Checks for paging only when a drag ends, not on every scroll step.
            scroll.onDragFinished = onDragFinished;
        }

        private void onDragFinished()
        {
            Vector3 vec = scroll.panel.CalculateConstrainOffset(scroll.bounds.min, scroll.bounds.min);
            // A zero vertical constrain offset together with more pages pending triggers the next
            // request.
            if (vec.y == 0 && !is_end)
            {
                // The current row count is the offset of the next page. For example, after two
                // full pages the count is 20, so mails 20 to 29 are requested.
                CallEvent<Event>(Event.Mail_Update, mail_list.Count, page_size);
            }
        }

        void OnDestory(MailRelaion t)
        {
            GameObject.Destroy(t.GetGameObject());
        }

        void OnDeactive(MailRelaion t)
        {
            Transform trans = t.GetGameObject().transform;
            // Re-parenting a recycled row takes it out of the grid and under the hidden root.
            trans.parent = root_unused;
        }

        void OnActive(MailRelaion t)
        {

        }

        MailRelaion OnCreate()
        {
            RelationLink go = GameObject.Instantiate<RelationLink>(prefab_mail);
            MailRelaion relation = new MailRelaion(go);
            relation.SetEventDelegate<InterEvent>(OnInterEvent);
            Transform trans = go.transform;
            // A new row starts parked under the hidden root, as recycled rows do, until
            // `UpdateMailList` moves it into the grid.
            trans.parent = root_unused;
            trans.localScale = Vector3.one;
            return relation;
        }

        void OnCloseClick(GameObject go)
        {
            Hide();
        }

        public override void OnEnable()
        {
            base.OnEnable();
        }

        /// <summary>
        /// Appends one page of rows and does not clear earlier ones; `ShowMailList` does the
        /// clearing. A null page marks the end of the list.
        /// </summary>
        public void UpdateMailList(Mail[] male_info)
        {
            if (male_info != null)
            {
                // A reply of 7 mails ends paging. A reply of exactly 10 mails leaves paging open,
                // and the next reply decides.
                is_end = male_info.Length < page_size;
                for (int i = 0; i < male_info.Length; i++)
                {
                    MailRelaion relation = pool_mails.Spawn();
                    relation.SetMail(male_info[i]);
                    Transform trans = relation.GetGameObject().transform;
                    // Only the last mail of the page passes `true` as the second argument.
                    grid.AddChild(trans, i == male_info.Length - 1);
                    trans.localScale = Vector3.one;
                    mail_list.Add(relation);
                }
            }
            else
            {
                is_end = true;
            }
            // Runs even for a null page, so the grid layout is refreshed in every case.
            grid.Reposition();
        }


        /// <summary>
        /// `objs[0]` is the `Mail` for `Read`, `Recieve` and `Delete`. `Close` carries no mail and
        /// hides the whole list.
        /// </summary>
        void OnInterEvent(InterEvent evt, params object[] objs)
        {
            switch (evt)
            {
                case InterEvent.Close:
                    Hide();
                    break;
                case InterEvent.Read:
                    {
                        Mail mail = (Mail)objs[0];
                        // Opening a message marks it read. Opening a gift only shows it; a gift
                        // counts as read only after `Recieve`.
                        if (mail.type == Mail.Type.Message)
                        {
                            if (mail.state == Mail.State.Unread)
                            {
                                CallEvent<Event>(Event.Read, objs[0]);
                                // The local state is set before the row refresh because `SetState`
                                // reads the state from the stored mail.
                                mail.state = Mail.State.Readed;
                                var mail_relation = GetMailRelation(mail);
                                if (mail_relation != null)
                                {
                                    mail_relation.SetState(Mail.State.Readed);
                                }
                            }
                            ui_message_content.ShowContent(mail);
                        }
                        else
                        {
                            ui_gift_content.ShowContent(mail);
                        }
                        mail_curr = mail;
                    }
                    break;
                case InterEvent.Recieve:
                    {
                        Mail mail = (Mail)objs[0];
                        // Only an unread gift raises `Recieve`, so a repeated claim on a read gift
                        // raises nothing, though `mail_curr` is still set.
                        if (mail.type == Mail.Type.Gift && mail.state == Mail.State.Unread)
                        {
                            CallEvent<Event>(Event.Recieve, objs[0]);
                            mail.state = Mail.State.Readed;
                            var mail_relation = GetMailRelation(mail);
                            if (mail_relation != null)
                            {
                                mail_relation.SetState(Mail.State.Readed);
                            }
                        }
                        mail_curr = mail;
                    }
                    break;
                case InterEvent.Delete:
                    {
                        Mail mail = (Mail)objs[0];
                        // An unread gift cannot be deleted; a message box is shown and no event is
                        // raised.
                        if (mail.type == Mail.Type.Gift && mail.state == Mail.State.Unread)
                        {
                            MessageTool.MessageBox("您还有未领取的附件");
                        }
                        else
                        {
                            // The whole argument array is forwarded, and `mail_curr` is set so
                            // `OnDelete` can later find the row.
                            CallEvent<Event>(Event.Delete, objs);
                            mail_curr = mail;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Finds a row by comparing each row's mail to the argument with `==`. It returns the first
        /// match, or null when none is found, including when the argument is null.
        /// </summary>
        MailRelaion GetMailRelation(Mail mail_read)
        {
            for (int i = 0; i < mail_list.Count; i++)
            {
                if (mail_list[i].GetMail() == mail_read)
                {
                    return mail_list[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Reads the mail array from the `"list"` entry of a reply dictionary. A missing or
        /// non-list entry becomes a null page, which ends paging.
        /// </summary>
        internal void UpdateMailList(System.Collections.IDictionary dic)
        {
            var list = dic["list"] as IList;
            Mail[] male_info=null;
            if (list != null)
            {
                male_info= new Mail[list.Count];
                for (int i = 0; i < list.Count; i++)
                {
                    male_info[i] = new Mail(list[i] as IDictionary);
                }
            }
            UpdateMailList(male_info);
        }

        /// <summary>
        /// Reopens the list from the start. Rows are cleared and recycled before the request, so
        /// the first page is asked for at offset 0.
        /// </summary>
        internal void ShowMailList()
        {
            Show();
            is_end = false;
            mail_list.Clear();
            pool_mails.RecycleAll();
            // The request goes out before the grid reset, so the reply is expected to arrive later
            // through `UpdateMailList`.
            CallEvent<Event>(Event.Mail_Update, mail_list.Count, page_size);
            UITool.ResetGrid(scroll, grid);
        }

        /// <summary>
        /// Removes the row for `mail_curr` and closes both detail panels, then clears `mail_curr`.
        /// </summary>
        internal void OnDelete()
        {
            MailRelaion mail_delete = GetMailRelation(mail_curr);
            ui_message_content.Hide();
            ui_gift_content.Hide();
            pool_mails.Recycle(mail_delete);
            mail_list.Remove(mail_delete);
            grid.Reposition();
            mail_curr = null;
        }

        /// <summary>
        /// Shows a success hint only when the current mail is a gift.
        /// </summary>
        internal void OnMailRead()
        {
            if (mail_curr.type == Mail.Type.Gift)
            {
                MessageTool.Hint("领取成功");
            }
        }

        /// <summary>
        /// One list row showing sender, title and a read/unread icon; its detail button raises
        /// `InterEvent.Read` with the row's mail.
        /// </summary>
        public class MailRelaion : RelationView
        {
            UISprite sprite_bg;
            UILabel label_sender;
            UILabel label_title;
            UISprite sprite_state;
            GameObject btn_read;
            Mail mail;
            public MailRelaion(RelationLink link) : base(link)
            {
                sprite_bg = link.GetLinkComponent<UISprite>(0);
                label_sender = link.GetLinkComponent<UILabel>(1);
                label_title = link.GetLinkComponent<UILabel>(2);
                sprite_state = link.GetLinkComponent<UISprite>(3);
                btn_read = link.GetLinkObject(4);
                UITool.RegistClickFun(btn_read, OnDetailClick);
            }

            void OnDetailClick(GameObject go)
            {
                CallEvent<InterEvent>(InterEvent.Read, mail);
            }
            public void SetMail(Mail mail)
            {
                this.mail = mail;
                UITool.SetText(label_sender, mail.sender);
                UITool.SetText(label_title, mail.title);
                SetState(mail.state);
            }
            /// <summary>
            /// The colour and icon come from the stored mail's state: a read mail turns gray with
            /// the read icon, and any other state stays white.
            /// </summary>
            public void SetState(Mail.State state)
            {
                Color color = mail.state == Mail.State.Readed ? Color.gray : Color.white;
                AtlasDictionary.SetSprite(sprite_state, mail.state == Mail.State.Readed ? "Sprite_Mail_Readed" : "Sprite_Mail_Unreaded");
                sprite_bg.color = color;
                label_sender.color = color;
                label_title.color = color;
            }

            internal Mail GetMail()
            {
                return mail;
            }
        }

        /// <summary>
        /// Message detail panel. Back only hides the panel, while Close also raises
        /// `InterEvent.Close`, so the parent hides the whole list.
        /// </summary>
        public class MessageContentRelation : RelationView
        {
            UILabel label_sender;
            UILabel label_send_time;
            UILabel label_title;
            UILabel label_content;
            GameObject btn_back;
            GameObject btn_close;
            GameObject btn_delete;
            UISprite sprite_state;
            UIScrollView scroll;
            UITable table;
            Mail mail;

            public MessageContentRelation(RelationLink link) : base(link)
            {
                btn_close = link.GetLinkObject(0);
                btn_back = link.GetLinkObject(1);
                btn_delete = link.GetLinkObject(2);
                scroll = link.GetLinkComponent<UIScrollView>(3);
                table = link.GetLinkComponent<UITable>(4);
                label_title = link.GetLinkComponent<UILabel>(5);
                label_content = link.GetLinkComponent<UILabel>(6);
                label_sender = link.GetLinkComponent<UILabel>(7);
                label_send_time = link.GetLinkComponent<UILabel>(8);
                sprite_state = link.GetLinkComponent<UISprite>(9);

                UITool.RegistClickFun(btn_back, OnBack);
                UITool.RegistClickFun(btn_close, OnClose);
                UITool.RegistClickFun(btn_delete, OnDelete);
            }

            void OnDelete(GameObject go)
            {
                CallEvent<InterEvent>(InterEvent.Delete, this.mail);
            }

            /// <summary>
            /// Plays the shared click sound through the `"event_share"` event manager after hiding.
            /// </summary>
            void OnClose(GameObject go)
            {
                Hide();
                CallEvent<InterEvent>(InterEvent.Close);
                DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
            }

            void OnBack(GameObject go)
            {
                Hide();
                DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
            }

            /// <summary>
            /// Fills the labels, then centres the title and its state icon as a pair.
            /// </summary>
            public void ShowContent(Mail mail)
            {
                Show();
                this.mail = mail;
                UITool.SetText(label_sender, mail.sender);
                UITool.SetText(label_title, mail.title);
                // Two newlines are appended to the body text, which adds blank space below it in
                // the scrolled table.
                UITool.SetText(label_content, mail.content + "\n\n");
                UITool.SetText(label_send_time, mail.send_at);
                // Updating the label first makes `width` reflect the new title text.
                label_title.Update();
                // A title 200 wide gives a width of 300, so the icon goes to x = -150 and the
                // title to x = -90.
                int width = label_title.width + 100;
                sprite_state.transform.localPosition = new Vector3(-width * 0.5f, sprite_state.transform.localPosition.y, 0);
                label_title.transform.localPosition = new Vector3(-width * 0.5f + 60, label_title.transform.localPosition.y, 0);
                UITool.ResetTable(scroll, table);
            }
        }

        /// <summary>
        /// Gift detail panel: it wraps a message panel built on the same link and adds a pooled
        /// attachment list from link entry 10, plus a claim button.
        /// </summary>
        class GiftContentRelation : RelationView
        {
            MessageContentRelation ui_message;
            UIScrollView scroll;
            UITable table;
            RelationLink prefab_att;
            GameObject btn_get;
            ObjectPool<GiftAttRelation> pool;
            Transform root_unused;
            Mail mail;

            public GiftContentRelation(RelationLink link) : base(link)
            {
                // Events from the inner message panel go through `OnGiftInterEvent` and pass up
                // unchanged.
                ui_message = new MessageContentRelation(link);
                ui_message.SetEventDelegate<InterEvent>(OnGiftInterEvent);
                var list = link.GetLinkList(10);
                scroll = list.GetLinkComponent<UIScrollView>(0);
                table = list.GetLinkComponent<UITable>(1);
                prefab_att = list.GetLinkList(2);
                btn_get = list.GetLinkObject(3);
                root_unused = list.GetLinkComponent<Transform>(4);
                root_unused.gameObject.SetActive(false);
                UITool.RegistClickFun(btn_get, OnGetClick);
                pool = new ObjectPool<GiftAttRelation>(3, 5, OnCreateAtt, OnActiveAtt, OnDeactiveAtt, OnDestroyAtt);
            }

            GiftAttRelation OnCreateAtt()
            {
                RelationLink go = GameObject.Instantiate<RelationLink>(this.prefab_att);
                GiftAttRelation relation = new GiftAttRelation(go);
                go.transform.parent = root_unused;
                go.transform.localScale = Vector3.one;
                return relation;
            }
            void OnActiveAtt(GiftAttRelation t)
            {

            }
            void OnDeactiveAtt(GiftAttRelation t)
            {
                t.GetGameObject().transform.parent = root_unused;
            }
            void OnDestroyAtt(GiftAttRelation t)
            {
                GameObject.Destroy(t.GetGameObject());
            }

            /// <summary>
            /// Attachments from any earlier mail are recycled before the current ones are spawned,
            /// so the table holds only this mail's items.
            /// </summary>
            public void ShowContent(Mail mail)
            {
                Show();
                this.mail = mail;
                ui_message.ShowContent(mail);
                pool.RecycleAll();
                // The claim button is enabled only while the gift is unread.
                UITool.SetButtonState(btn_get, mail.state == Mail.State.Unread);
                if (mail.att != null)
                {
                    for (int i = 0; i < mail.att.Length; i++)
                    {
                        var att = pool.Spawn();
                        // Each attachment has the form `icon^count`. For example, `gold^3` shows
                        // the sprite `Item_Icon_gold` with the label `x3`. A string without `^`,
                        // or with a non-numeric count, throws.
                        string[] ss = mail.att[i].Split('^');
                        att.SetGift(ss[0], int.Parse(ss[1]));
                        // Spawned items are parented straight into the table; the `ResetTable`
                        // call below arranges them.
                        att.GetGameObject().transform.parent = table.transform;
                    }
                }
                UITool.ResetTable(scroll, table);
            }

            /// <summary>
            /// The button is disabled right after raising `Recieve`, so a second click before the
            /// list refreshes does nothing.
            /// </summary>
            void OnGetClick(GameObject go)
            {
                CallEvent<InterEvent>(InterEvent.Recieve, mail);
                UITool.SetButtonState(btn_get, false);
            }

            void OnGiftInterEvent(InterEvent evt, params object[] objs)
            {
                CallEvent<InterEvent>(evt, objs);
            }

            /// <summary>
            /// One attachment entry: an item icon and an `x`-prefixed count.
            /// </summary>
            class GiftAttRelation : RelationView
            {
                UISprite sprite_icon;
                UILabel label_number;
                public GiftAttRelation(RelationLink link) : base(link)
                {
                    sprite_icon = link.GetLinkComponent<UISprite>(0);
                    label_number = link.GetLinkComponent<UILabel>(1);
                }

                internal void SetGift(string p1, int p2)
                {
                    AtlasDictionary.SetSprite(sprite_icon, "Item_Icon_" + p1);
                    UITool.SetText(label_number, string.Format("x{0}", p2));
                }
            }
        }
    }
}
