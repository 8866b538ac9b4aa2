/*
 * Builds the lobby tutorial screen: a menu of buttons, a character-card carousel and a scrolling
 * text panel, all taken from a RelationLink's numbered slots. The term, experience, win/fail and
 * game buttons each load a text resource, split it into lines and hand it to the one shared text
 * panel. The character button shows the carousel, where dragging, tapping a card or pressing
 * prev/next changes the description label. Both sub-views raise InterEvent.Close from their
 * close-all button, and the outer view handles it by hiding itself, while their plain close
 * buttons hide only the sub-view.
 */
using UnityEngine;
using com.priroria.relation;
using com.brabenor.ui;
using com.telsaren.wolf.game;
using com.telsaren.wolf.vo;
using System.Collections.Generic;
using com.brabenor.tool;


namespace com.telsaren.wolf.lobbyui
{
    /// <summary>
    /// Outer tutorial view; it owns the two sub-views and hides them whenever it is disabled, so
    /// reopening it starts again at the button menu.
    /// </summary>
    public class ToturialRelation : RelationView
    {
        GameObject btn_close;
        GameObject btn_charactor;
        GameObject btn_game;
		GameObject btn_win_fail;
		GameObject btn_exp;
		GameObject btn_term;

        /// <summary>
        /// One text panel serves all four text buttons, so each button press replaces whatever rows
        /// the previous one built.
        /// </summary>
        ToturialTextRelation view_text;
        Idenitify2Relation view_charactor2;
     
        public ToturialRelation(RelationLink link)
            : base(link)
        {
			
            // Slots 0–2 and 5–7 are buttons, while slots 3 and 4 are nested link lists used to
            // build the carousel and the text panel.
            btn_close = link.GetLinkObject(0);
            btn_charactor = link.GetLinkObject(1);
            btn_game = link.GetLinkObject(2);
            view_charactor2 = new Idenitify2Relation(link.GetLinkList(3));
            view_charactor2.SetEventDelegate<InterEvent>(OnInterEvent);
            view_text = new ToturialTextRelation(link.GetLinkList(4));
            view_text.SetEventDelegate<InterEvent>(OnInterEvent);
			btn_win_fail = link.GetLinkObject (5);
			btn_exp = link.GetLinkObject (6);
			btn_term = link.GetLinkObject (7);

            // Both sub-views start hidden, so only the menu buttons show until one is pressed.
            view_text.Hide();
            view_charactor2.Hide();

			UITool.RegistClickFun (btn_close, OnClose);
			UITool.RegistClickFun (btn_charactor, OnCharactor);
			UITool.RegistClickFun (btn_game, OnGame);
			UITool.RegistClickFun (btn_win_fail, OnWinFail);
			UITool.RegistClickFun (btn_exp, OnExp);
			UITool.RegistClickFun (btn_term, OnTerm);
        }

        /// <summary>
        /// Receives events from both sub-views; Close is raised by their close-all buttons and
        /// hides this whole view, not just the sub-view.
        /// </summary>
        void OnInterEvent(InterEvent evt, params object[] objs)
        {
            switch (evt)
            {
                case InterEvent.Close:
                    {
                        this.Hide();
                    }
                    break;
            }
        }
        /// <summary>
        /// Hiding the sub-views here keeps a panel that was open from reappearing when this view is
        /// shown again.
        /// </summary>
        public override void OnDisable()
        {
            base.OnDisable();
            view_text.Hide();
            view_charactor2.Hide();
        }

        /// <summary>
        /// Each text button follows the same steps: load a TextAsset from Resources, split on '\n'
        /// and show the lines under a title sprite key. The asset must exist, since its text is
        /// read with no null check.
        /// </summary>
        private void OnTerm(GameObject go)
        {
            TextAsset text =  Resources.Load<TextAsset>("Data/term");

            string str = text.text;
            view_text.ShowText(str.Split(new char[] { '\n' }), "Toturial_Title_Term");
        }

        private void OnExp(GameObject go)
        {
			
			TextAsset text =  Resources.Load<TextAsset>("Data/exp");
			
			string str = text.text;
			view_text.ShowText(str.Split(new char[] { '\n' }), "Toturial_Title_Exp");
        }

        private void OnWinFail(GameObject go)
        {
			TextAsset text =  Resources.Load<TextAsset>("Data/win_fail");
			
			string str = text.text;
			view_text.ShowText(str.Split(new char[] { '\n' }), "Toturial_Title_WinFail");
        }

        private void OnGame(GameObject go)
        {
			TextAsset text =  Resources.Load<TextAsset>("Data/toturial");
			
			string str = text.text;
			view_text.ShowText(str.Split(new char[] { '\n' }), "Toturial_Title_Game");
        }

        private void OnCharactor(GameObject go)
        {
            view_charactor2.Show();
        }

        private void OnClose(GameObject go)
        {
            Hide();
        }


        #region 身份介绍界面
        /// <summary>
        /// Character carousel: cards sit on an arc of a circle, a single angle curr_angle places
        /// them all, and whichever card ends up with the greatest sprite depth is treated as the
        /// front one whose description is shown.
        /// </summary>
        class Idenitify2Relation : RelationView
        {
            /// <summary>
            /// Radius of the arc in local units; the circle's centre is placed this far below the
            /// parent, so the card at the top of the circle lands at the parent's origin.
            /// </summary>
            public const float Radius = 800;
            /// <summary>
            /// Angular spacing between neighbouring cards in radians, as used directly with
            /// Mathf.Cos and Mathf.Sin.
            /// </summary>
            public const float Angle_Per = 0.19198622f;

            GameObject btn_close;
            GameObject btn_prev;
            GameObject btn_next;
            RelationLink prefab_card;
            UILabel label_text;
            UIScrollView scroll;

            GameObject btn_close_all;
            Transform r;

            CardRelation[] cards;

            GameObject drag_card;

            ITweenFunction tween;

            /// <summary>
            /// Flat table read in groups of Data_Line: sprite name, title key, then the description
            /// text with inline colour tags. It holds 21 strings, so 7 cards.
            /// </summary>
            public static string[] data = new string[]{
                    "course_kapai_lr","course_kapai_lr",                     "[ffff92]▲阵营：狼人阵营[-]\n\n[00de34]介绍：[-]每天晚上可杀害一个玩家，在白天隐藏自己的身份，误导或陷害其他好人以保存自己\n\n[00de34]特殊规则：[-]1.狼人只能在公共发言环节自爆，耗时道具发动中，狼人无法自爆，狼人自爆后退出房间按逃跑计算。2.狼人杀人意见不统一，上帝按多数狼人意见执行杀人，若平票上帝将随机杀死一名选择玩家。   ",
                    "course_kapai_yaj","Toturial_God",                         "[ffff92]▲阵营：好人阵营[-]\n\n[00de34]介绍：[-]每晚可以查验一名玩家的真实身份，查验结果为“狼人”或“好人”，但并不能验知玩家的具体角色。可在白天通过自己发言感化平民，使其相信自己。      ",
                    "course_kapai_nw","Toturial_God",                         "[ffff92]▲阵营：好人阵营[-]\n\n[00de34]介绍：[-]有两瓶药水，解药：可以救活晚上被杀死的玩家，毒药：可在晚上毒死任意玩家。\n\n[00de34]特殊规则：[-]女巫不可自救（除了首夜），且同一个晚上不能同时使用两种药。        ",
                    "course_kapai_pm","Toturial_Village",                     "[ffff92]▲阵营：好人阵营[-]\n\n[00de34]介绍：[-]没有任何特殊技能，而且会接受到真假混杂的信息，白天可以积极发言，并根据他人发言推理并判断其身份，投票处决可能为狼人的嫌疑人玩家",
                    "course_kapai_sw","Toturial_God",                         "[ffff92]▲阵营：好人阵营[-]\n\n[00de34]介绍：[-]每晚守护一名玩家，狼人当晚无法杀死被守护的玩家。守卫可以守护自己，但不能连续两晚守护同一玩家\n\n[00de34]特殊规则：[-] 守卫无法守护被女巫毒死的玩家（守护玩家和被毒杀是同一名玩家，则该玩家死亡）\n若守卫守护玩家同时也被女巫解药拯救，则两种技能效果一并消失，玩家死亡",
                    "course_kapai_leir","Toturial_God",                       "[ffff92]▲阵营：好人阵营[-]\n\n[00de34]介绍：[-]当猎人被狼人杀害或被村民投票处决时，他可以射杀任意一个玩家。\n\n[00de34]特殊规则：[-] 当猎人被女巫用毒药毒死，那么他将不能射出子弹            ",
                    "course_kapai_jz",string.Empty ,                           "[00de34]▲介绍：[-]警长角色在竞选警长环节中由未竞选的玩家投票决定，拥有决定发言顺序和归票权利，投票环节，被警长投票玩家得票数+0.5.警长被杀后可以指定一名玩家继续担任警长或撕掉警徽，使本局游戏不再存在警长角色。 "
            };
            /// <summary>
            /// Stride of the data table; each index i reads data[i*3], data[i*3+1] and data[i*3+2].
            /// </summary>
            public static int Data_Line = 3;

            public Idenitify2Relation(RelationLink link) : base(link)
            {
                btn_close = link.GetLinkObject(0);
                btn_prev = link.GetLinkObject(1);
                btn_next = link.GetLinkObject(2);
                prefab_card = link.GetLinkList(3);
                label_text = link.GetLinkComponent<UILabel>(4);
                scroll = link.GetLinkComponent<UIScrollView>(5);
                btn_close_all = link.GetLinkObject(6);
                r = link.GetLinkComponent<Transform>(7);
                drag_card = link.GetLinkObject(8);

                // Drag handlers go on the background drag area here and on every card below, so
                // dragging anywhere spins the carousel the same way.
                UITool.RegistDragFun(drag_card, OnDragStart, OnDrag, OnDragEnd);
                UITool.RegistClickFun(btn_close, OnClose);
                UITool.RegistClickFun(btn_prev, OnPrev);
                UITool.RegistClickFun(btn_next, OnNext);
                UITool.RegistClickFun(btn_close_all, OnCloseAll);

                tween = new ITweenFunction();

                // One card per data triple: 21 / 3 gives 7 cards, which also fixes the wrap span
                // Angle_Per * 7 used in the angle code.
                cards = new CardRelation[data.Length / Data_Line];
                for (int i = 0; i < cards.Length; i++)
                {
                    RelationLink obj_link = GameObject.Instantiate<RelationLink>(prefab_card);
                    // Cards are parented under r, so the localPosition values set in
                    // UpdateCardPostion are relative to that transform.
                    obj_link.transform.parent = r;
                    obj_link.transform.localScale = Vector3.one;

                    CardRelation card = new CardRelation(obj_link);
                    // The card keeps its index for its Select event and shows the sprite named by
                    // the first string of its triple.
                    card.SetSprite(i, data[i * Data_Line]);
                    card.SetEventDelegate<CardRelation.Event>(OnCardEvent);

                    UITool.RegistDragFun(card.btn, OnDragStart, OnDrag, OnDragEnd);
                    cards[i] = card;
                }
            }

            /// <summary>
            /// A tapped card reports its index; the carousel tweens it to the front and its
            /// description replaces the label straight away.
            /// </summary>
            private void OnCardEvent(CardRelation.Event evt, params object[] objs)
            {
                switch (evt)
                {
                    case CardRelation.Event.Select:
                        {
                            int index = (int)objs[0];
                            TweenSelect(index);
                            UpdateIdentify(index);
                        }
                        break;
                }
            }

            /// <summary>
            /// Each time the carousel is shown it resets to angle 0, which puts card 0 at the top,
            /// and shows entry 0's text.
            /// </summary>
            public override void OnEnable()
            {
                base.OnEnable();
                curr_angle = 0;
                UpdateIdentify(0);
                UpdateCardPostion(curr_angle);
            }

            /// <summary>
            /// On release, the card currently in front (highest depth) is picked and the carousel
            /// eases so that card sits exactly at the top.
            /// </summary>
            private void OnDragEnd(GameObject go)
            {
                int min_i = GetTargetIndex();


                TweenSelect(min_i);
            }

            private void TweenSelect(int target_index)
            {
                float target_angle = target_index * Angle_Per;
                Debug.Log("OnDragEnd  Brfor:" + target_index + "   " + target_angle * Mathf.Rad2Deg + "   " + curr_angle * Mathf.Rad2Deg);

                // chazhi is one full turn of the ring. If the target is more than half a turn
                // away, curr_angle is moved by a full turn first so the tween takes the short way:
                // curr_angle -0.3 to card 6 (target 1.152) differs by 1.452 > 0.672, so start
                // becomes 1.044.
                float chazhi = Angle_Per * cards.Length;
                if (target_angle - curr_angle > chazhi * 0.5f)
                {
                    curr_angle += chazhi;
                }
                else if (target_angle - curr_angle < -chazhi * 0.5f)
                {
                    curr_angle -= chazhi;
                }
                // The tween is read back in OnUpdate, which writes its value into curr_angle each
                // frame until IsOver reports true.
                tween.SetParam(curr_angle, target_angle, ITweenFunction.EaseType.PowOut, 0.25f);
                curr_index = target_index;
                Debug.Log("OnDragEnd:" + target_index + "   " + target_angle * Mathf.Rad2Deg + "   " + curr_angle * Mathf.Rad2Deg);
            }

            private void OnDrag(GameObject go, Vector2 delta)
            {
                // Horizontal drag turns the ring: 100 pixels to the right lowers the angle by 0.1
                // radians.
                curr_angle -= delta.x * 0.001f;

                // Keeps curr_angle within [-3*Angle_Per, (n-3)*Angle_Per], which is [-0.576,
                // 0.768] for 7 cards, by adding or removing a full turn.
                if (curr_angle < -Angle_Per * 3.0f)
                {
                    curr_angle += Angle_Per * cards.Length;
                }
                else if (curr_angle > Angle_Per * (cards.Length - 3))
                {
                    curr_angle -= Angle_Per * cards.Length;
                }
                // The cards are laid at the new angle first, so the front card is read from where
                // they now stand.
                UpdateCardPostion(curr_angle);
                int index = GetTargetIndex();

                if (index < 0)
                {
                    index += cards.Length;
                }

                Debug.Log("OnDrag Angle after :" + curr_angle * Mathf.Rad2Deg + "    ");

                if (curr_index != index)
                {
                    UpdateIdentify(index);
                }
            }

            /// <summary>
            /// Picks the front card by scanning sprite depths set in UpdateCardPostion; strict &gt;
            /// keeps the lowest index on ties, and it returns 0 when there are no cards.
            /// </summary>
            public int GetTargetIndex()
            {
                int min_i = 0;
                int depth = -1;
                for (int i = 0; i < cards.Length; i++)
                {
                    int d = cards[i].GetDepth();
                    if (d > depth)
                    {
                        depth = d;
                        min_i = i;
                    }
                }
                return min_i;
            }



            /// <summary>
            /// Only a running tween moves the cards; during a drag, OnDrag positions them itself.
            /// </summary>
            public override void OnUpdate()
            {
                base.OnUpdate();
                if (!tween.IsOver())
                {
                    curr_angle = tween.Update(Time.deltaTime);
                    UpdateCardPostion(curr_angle);
                }

            }

            private void OnDragStart(GameObject go)
            {
            }
            /// <summary>
            /// curr_angle places the whole ring and curr_index is the entry whose text is shown;
            /// drag and tween change both, prev/next change only the index.
            /// </summary>
            float curr_angle;
            int curr_index;

            /// <summary>
            /// Card i sits at angle pi/2 + p - Angle_Per*i on the circle, so with p = 0 card 0 is
            /// straight up and higher indices step clockwise to the right.
            /// </summary>
            private void UpdateCardPostion(float p)
            {
                Vector3 center = new Vector3(0, -Radius, 0);


                float start_angle = Mathf.PI * 0.5f + p;
                for (int i = 0; i < cards.Length; i++)
                {
                    float angle = start_angle - Angle_Per * i;
                    //检查角度
                    if (angle < Mathf.PI * 0.5f - Angle_Per * 3)
                    {
                        // Each card is wrapped by a full turn to stay between pi/2 - 3*Angle_Per
                        // and pi/2 + (n-3)*Angle_Per, so at most three cards lie on the right and
                        // the rest on the left.
                        angle += Angle_Per * cards.Length;
                    }
                    else if (angle > Mathf.PI * 0.5f + Angle_Per * (cards.Length - 3))
                    {
                        angle -= Angle_Per * cards.Length;
                    }

                    Transform obj = cards[i].GetGameObject().transform;
                    // Tilting by angle - 90 degrees keeps each card perpendicular to the arc, so
                    // the top card (angle pi/2) is at (0,0) with no rotation.
                    obj.localPosition = center + new Vector3(Mathf.Cos(angle) * Radius, Mathf.Sin(angle) * Radius, 0.0f);
                    obj.localEulerAngles = new Vector3(0, 0, Mathf.Rad2Deg * angle - 90.0f);


                    // Scale shrinks with horizontal distance: x=0 gives 1.0 and x≥500 gives 0.3. A
                    // neighbour at x≈153 gets rate 0.305 and scale 0.786.
                    float rate = Mathf.InverseLerp(0, 500, (Mathf.Abs(obj.localPosition.x)));
                    float scale_q = Mathf.Lerp(1.0f, 0.3f, rate);

                    obj.localScale = new Vector3(scale_q, scale_q, scale_q);

                    // Depth follows scale (1.0→60, 0.786→49, 0.3→25), so nearer cards draw on top
                    // and GetTargetIndex can read the front card from depth alone.
                    cards[i].SetDepth((int)(scale_q * 50 + 10));
                }
            }

            /// <summary>
            /// Asks the outer view to close everything and plays the shared click sound through the
            /// "event_share" event manager.
            /// </summary>
            private void OnCloseAll(GameObject go)
            {
                this.CallEvent(InterEvent.Close);
                DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
            }

            /// <summary>
            /// Only the third string of the triple, the description, reaches the label; the scroll
            /// view is then reset with no table.
            /// </summary>
            private void UpdateIdentify(int index)
            {
                curr_index = index;

                string p1 = data[curr_index * Data_Line];
                string p2 = data[curr_index * Data_Line + 1];
                string p3 = data[curr_index * Data_Line + 2];


                UITool.SetText(label_text, p3);

                UITool.ResetTable(scroll, null);
            }

            /// <summary>
            /// Steps the shown text forward, wrapping from the last entry (6) to 0, without moving
            /// the cards.
            /// </summary>
            private void OnNext(GameObject go)
            {
                curr_index++;
                if (curr_index >= data.Length / Data_Line)
                {
                    curr_index = 0;
                }
                UpdateIdentify(curr_index);
            }

            private void OnPrev(GameObject go)
            {
                curr_index--;
                if (curr_index < 0)
                {
                    curr_index = data.Length / Data_Line - 1;
                }
                UpdateIdentify(curr_index);
            }


            private void OnClose(GameObject go)
            {
                Hide();
            }


            /// <summary>
            /// One card on the ring; it remembers its table index and raises Select with it when
            /// clicked.
            /// </summary>
            public class CardRelation : RelationView
            {
                UISprite sprite;
                int index;
                public GameObject btn;

                public CardRelation(RelationLink link)
                    : base(link)
                {
                    sprite = link.GetLinkComponent<UISprite>(0);
                    // The click target comes from slot 0, the same slot that supplies the sprite
                    // component.
                    btn = link.GetLinkObject(0);

                    UITool.RegistClickFun(btn, OnClick);
                }

                public enum Event
                {
                    Select
                }

                private void OnClick(GameObject go)
                {
                    CallEvent(Event.Select, index);
                }

                internal void SetSprite(int index, string p)
                {
                    this.index = index;
                    UITool.SetSprite(sprite, p, true);
                }

                internal void SetDepth(int p)
                {
                    sprite.depth = p;
                }

                internal int GetDepth()
                {
                    return sprite.depth;
                }
            }
        }
        #endregion


        #region 文字界面
        /// <summary>
        /// Scrolling text panel; each shown document becomes a list of title/description rows built
        /// from a prefab inside a UITable.
        /// </summary>
        public class ToturialTextRelation : RelationView
        {
            GameObject btn_close;
            GameObject btn_close_all;
            UIScrollView scroll;
            UITable table;
            GameObject prefab_label_text;
            List<LabelGroupRelation> list;
            UISprite sprite_title;

            public ToturialTextRelation(RelationLink link)
                : base(link)
            {
                btn_close = link.GetLinkObject(0);
                scroll = link.GetLinkComponent<UIScrollView>(1);
                table = link.GetLinkComponent<UITable>(2);
                prefab_label_text = link.GetLinkObject(3);
                btn_close_all = link.GetLinkObject(4);
                sprite_title = link.GetLinkComponent<UISprite>(5);

                UITool.RegistClickFun(btn_close, OnClose);
                UITool.RegistClickFun(btn_close_all, OnCloseAll);

                list = new List<LabelGroupRelation>();

            }

            private void OnCloseAll(GameObject go)
            {
                this.CallEvent(InterEvent.Close);
                DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.ClickSound);
            }

            private void OnClose(GameObject go)
            {
                Hide();
            }

            /// <summary>
            /// Shows the panel and swaps the title sprite, then rebuilds every row from the lines
            /// given, skipping empty lines such as the one after a trailing newline.
            /// </summary>
            public void ShowText(string[] texts, string key_title)
            {
                Show();
                AtlasDictionary.SetSprite(sprite_title,key_title);
                // Rows from the previous document are destroyed first so repeated presses do not
                // stack rows in the table.
                for (int i = 0; i < list.Count; i++)
                {
                    GameObject.Destroy(list[i].GetGameObject());
                }
                list.Clear();

                for (int i = 0, count = texts.Length; i < count; i++)
                {
                    string p1 = texts[i];
                    if (string.IsNullOrEmpty(p1)) continue;
                    GameObject obj = GameObject.Instantiate<GameObject>(prefab_label_text);
                    obj.transform.parent = table.transform;
                    obj.transform.localPosition = Vector3.zero;
                    obj.transform.localScale = Vector3.one;

                    LabelGroupRelation group = new LabelGroupRelation(obj.GetComponent<RelationLink>());
                    group.SetText(p1);

                    list.Add(group);
                }

                // The table is repositioned after all rows exist, so it lays them out and the
                // scroll view can fit them.
                UITool.ResetTable(scroll, table);
            }

            class LabelGroupRelation : RelationView
            {
                UILabel label_title;
                UILabel label_desc;

                public LabelGroupRelation(RelationLink link)
                    : base(link)
                {
                    label_title = link.GetLinkComponent<UILabel>(0);
                    label_desc = link.GetLinkComponent<UILabel>(1);
                }

                internal void SetText(string p)
                {
                    // Each line must contain a '#': the part before it becomes the title and the
                    // part after it the description. A line without one leaves strs with a single
                    // element, and strs[1] then throws.
                    string[] strs = p.Split(new char[] { '#' });

                    string p1 = strs[0];
                    string p2 = strs[1];

                    UITool.SetText(label_title, p1.Format());
                    UITool.SetText(label_desc, p2.Format());
                }
            }
        }
        #endregion
        /// <summary>
        /// Events a sub-view raises to the outer tutorial view; Close hides the whole tutorial.
        /// </summary>
        enum InterEvent
        {
            Close
        }
    }
}
