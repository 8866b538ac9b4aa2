/*
 * Shows vote results as a scrollable table built from three object pools: vote rows, per-player
 * tickets and day headers. ShowResult lays out the rows of a single vote, while ShowResultSPK lays
 * out a history of votes, each under a header naming the day or the sheriff election. Both first
 * recycle every pooled item and reset the table, then spawn rows and fill them through SetList,
 * then reset the table again so the layout covers the new children. OnDisable returns everything
 * to the pools, so pooled widgets are reused across shows instead of being created again.
 */
using UnityEngine;
using com.brabenor.tool;
using com.brabenor.ui;
using com.priroria.relation;

namespace com.telsaren.wolf.gameui
{
    //投票详情
    public class VoteResultRelation : RelationView
    {
        /// <summary>
        /// Scrollable vote history. Rows, tickets and day headers come from object pools and are
        /// recycled on each show and on disable.
        /// </summary>
        private RelationLink prefab_vote_list;
        private RelationLink prefab_vote_ticket;

        private UIScrollView scroll;
        private UITable table;
        private RelationLink prefab_vote_split;
        private Transform root_unused;//装非激活状态的物件
        private GameObject btn_close;

        /// <summary>
        /// Each pool serves one widget type; Spawn hands one out and RecycleAll takes them all
        /// back, which happens before every fill and on disable.
        /// </summary>
        private ObjectPool<VoteListRelation> pool_vote_list;
        private ObjectPool<VoteTicketRelation> pool_vote_ticket;
        private ObjectPool<VoteSplitRelation> pool_split;

        /// <summary>
        /// Link slots 0-6 must match the prefab's RelationLink order; the close button is wired
        /// once here for the panel's lifetime.
        /// </summary>
        public VoteResultRelation(RelationLink link)
            : base(link)
        {
            prefab_vote_list = link.GetLinkList(0);
            prefab_vote_ticket = link.GetLinkList(1);
            scroll = link.GetLinkComponent<UIScrollView>(2);
            table = link.GetLinkComponent<UITable>(3);
            prefab_vote_split = link.GetLinkList(4);
            root_unused = link.GetLinkComponent<Transform>(5);
            btn_close = link.GetLinkObject(6);
            UITool.RegistClickFun(btn_close, OnClose);

            // Pool sizes are passed as two numbers each; their meaning is defined by ObjectPool.
            pool_vote_list = new ObjectPool<VoteListRelation>(6,12, CreatList, ActiveList, DeactiveList, DestroyList);
            pool_vote_ticket = new ObjectPool<VoteTicketRelation>(12,24, CreateTicket, ActiveTicket, DeativeTicket, DestroyTicket);
            pool_split = new ObjectPool<VoteSplitRelation>(3, 6, CreateSplit, ActiveSplit, DeativeSplit, DestroySplit);
        }

        private void OnClose(GameObject go)
        {
            Hide();
        }

        /// <summary>
        /// The null check skips objects that Unity has already destroyed, whose references compare
        /// equal to null.
        /// </summary>
        private void DestroySplit(VoteSplitRelation t)
        {
            GameObject go = t.GetGameObject();
            if (go != null)
            {
                GameObject.Destroy(go);
            }
        }

        /// <summary>
        /// Deactivated pool items are parked under root_unused so that the table's layout ignores
        /// them.
        /// </summary>
        private void DeativeSplit(VoteSplitRelation t)
        {
            t.GetGameObject().transform.parent = root_unused;
            t.GetGameObject().SetActive(false);
        }

        private void ActiveSplit(VoteSplitRelation t)
        {
            t.GetGameObject().SetActive(true);
        }

        /// <summary>
        /// New headers are parented under the panel root, not the table; ShowResultSPK moves each
        /// one into the table when it is used.
        /// </summary>
        private VoteSplitRelation CreateSplit()
        {
            RelationLink link = GameObject.Instantiate(prefab_vote_split);
            VoteSplitRelation ticket = new VoteSplitRelation(link);
            ticket.GetGameObject().transform.parent = GetGameObject().transform;
            return ticket;
        }

        private void DestroyTicket(VoteTicketRelation t)
        {
            GameObject go = t.GetGameObject();
            if (go != null)
            {
                GameObject.Destroy(go);
            }
        }

        private void DeativeTicket(VoteTicketRelation t)
        {
            t.GetGameObject().transform.parent = root_unused;
            t.GetGameObject().SetActive(false);
        }

        /// <summary>
        /// Only reactivates the ticket; a recycled item stays under root_unused until its user
        /// reparents it, as ShowResult does for rows.
        /// </summary>
        private void ActiveTicket(VoteTicketRelation t)
        {
            t.GetGameObject().SetActive(true);
        }

        private VoteTicketRelation CreateTicket()
        {
            RelationLink link = GameObject.Instantiate(prefab_vote_ticket);
            VoteTicketRelation ticket = new VoteTicketRelation(link);
            ticket.GetGameObject().transform.parent = GetGameObject().transform;
            return ticket;
        }

        private void DestroyList(VoteListRelation t)
        {
            GameObject go = t.GetGameObject();
            if (go != null)
            {
                GameObject.Destroy(go);
            }
        }

        /// <summary>
        /// Same parking as DeativeSplit, so recycled rows leave the table and no longer count in
        /// its layout.
        /// </summary>
        private void DeactiveList(VoteListRelation t)
        {
            t.GetGameObject().transform.parent = root_unused;
            t.GetGameObject().SetActive(false);
        }

        private void ActiveList(VoteListRelation t)
        {
            t.GetGameObject().SetActive(true);
        }

        private VoteListRelation CreatList()
        {
            RelationLink link = GameObject.Instantiate(prefab_vote_list);
            VoteListRelation list = new com.telsaren.wolf.gameui.VoteListRelation(link);
            list.GetGameObject().transform.parent = GetGameObject().transform;
            return list;
        }

        private void OnVoteWaiver(GameObject go)
        {

        }

        private void OnCampainWaiver(GameObject go)
        {
        }

        private void OnCampain(GameObject go)
        {

        }

        public override void OnEnable()
        {
            base.OnEnable();
            DebugMode.event_debug.CallEvent(DebugMode.DebugEvent.RobotTouchAdd, btn_close, 6);
        }

        public override void OnDisable()
        {
            base.OnDisable();

            // Returns everything to the pools when the panel closes, so the next show starts
            // empty.
            pool_vote_list.RecycleAll();
            pool_vote_ticket.RecycleAll();
            pool_split.RecycleAll();
            UITool.ResetTable(scroll, table);
            DebugMode.event_debug.CallEvent(DebugMode.DebugEvent.RobotTouchRemove, btn_close, 6);
        }

        /// <summary>
        /// Example: a vote_result with three entries in list_votes gives three rows, each named
        /// Vote_Result_ plus its target index, in list order.
        /// </summary>
        internal void ShowResult(VoteResult vote_result, WolfPlayer[] players)
        {
            Show();

            // Recycle before spawning; otherwise rows from the last display stay in the table.
            pool_vote_list.RecycleAll();
            pool_vote_ticket.RecycleAll();
            pool_split.RecycleAll();
            UITool.ResetTable(scroll, table);

            VoteListRelation last_list = null;
            for (int ii = 0; ii < vote_result.list_votes.Count; ii++)
            {
                VoteListRelation list = pool_vote_list.Spawn();
                VoteResult.VoteList vote = vote_result.list_votes[ii];
                // players and police_index are passed through unchanged, so the sheriff is marked
                // the same way in every row.
                SetList(list, vote.target, vote.votes.ToArray(), players, vote_result.police_index);
                Transform go = list.GetGameObject().transform;
                go.parent = table.transform;
                // The position is zeroed because the later ResetTable call sets the real layout.
                go.localPosition = Vector3.zero;
                go.localScale = Vector3.one;
                go.name = "Vote_Result_" + vote.target;
                last_list = list;
            }

            // This single-vote view hides the close button; only the history view shows it.
            btn_close.gameObject.SetActive(false);
            // Lays out again after all rows have been parented, since they are placed at zero
            // first.
            UITool.ResetTable(scroll, table);
        }

        /// <summary>
        /// vote_result, types and days are parallel arrays read with the same index, so types and
        /// days need at least as many entries as vote_result.
        /// </summary>
        internal void ShowResultSPK(VoteResultSPK vote_result_list, WolfPlayer[] players)
        {
            Show();

            pool_vote_list.RecycleAll();
            pool_vote_ticket.RecycleAll();
            pool_split.RecycleAll();
            UITool.ResetTable(scroll, table);

            for (int index = 0; index < vote_result_list.vote_result.Length; index++)
            {
                VoteSplitRelation split = pool_split.Spawn();
                VoteResultSPK.Type type = vote_result_list.types[index];
                int day = vote_result_list.days[index];
                // Police entries get the sheriff election header; every other entry gets a day
                // header built from days[index], so day 2 reads 第2天.
                if (type == VoteResultSPK.Type.Police)
                {
                    split.SetText(string.Format("竞选警长"));
                }
                else
                {
                    split.SetText(string.Format("第{0}天", day));
                }

                VoteResult vote_result = vote_result_list.vote_result[index];
                VoteListRelation last_list = null;
                // Each header is parented before its rows, so the table order puts every day's
                // rows under their header.
                split.GetGameObject().transform.parent = table.transform;
                // Only the scale is reset here; the header's position comes from the final
                // ResetTable call.
                split.GetGameObject().transform.localScale = Vector3.one;
                for (int ii = 0; ii < vote_result.list_votes.Count; ii++)
                {
                    VoteListRelation list = pool_vote_list.Spawn();
                    VoteResult.VoteList vote = vote_result.list_votes[ii];
                    SetList(list, vote.target, vote.votes.ToArray(), players, vote_result.police_index);
                    Transform go = list.GetGameObject().transform;
                    go.parent = table.transform;
                    go.localPosition = Vector3.zero;
                    go.localScale = Vector3.one;
                    go.name = "Vote_Result_" + vote.target;
                    last_list = list;
                }
            }

            // A single layout pass after every header and row is in the table puts them in
            // parenting order.
            UITool.ResetTable(scroll, table);
            btn_close.gameObject.SetActive(true);
        }

        /// <summary>
        /// Spawns one ticket for the target, unless the target is the waiver marker, plus one
        /// ticket per voter. players is indexed by the values in votes.
        /// </summary>
        private void SetList(VoteListRelation list, int target_index, int[] votes, WolfPlayer[] players, int police_index)
        {
            // Stays null for a waiver row, so list.SetVote gets no target ticket in that case.
            VoteTicketRelation target = null;
            if (target_index != VoteResult.Waiver_Index)
            {
                target = pool_vote_ticket.Spawn();
                // The sheriff badge shows on whichever ticket's player index equals police_index.
                target.SetVote(players[target_index], target_index == police_index);
            }

            // One ticket per voter. Example: votes {2, 5} with police_index 5 spawns two tickets,
            // for players[2] and players[5], and only the second shows the sheriff badge.
            VoteTicketRelation[] folmers = new VoteTicketRelation[votes.Length];
            for (int ii = 0; ii < folmers.Length; ii++)
            {
                folmers[ii] = pool_vote_ticket.Spawn();
                int index = votes[ii];
                folmers[ii].SetVote(players[index], index == police_index);
            }

            // The row receives the target and voter tickets already spawned; each ticket is still
            // held by its pool, so RecycleAll reclaims it along with the row.
            list.SetVote(target, folmers);
        }

        /// <summary>
        /// Header widget for one day or election in the history view; its only part is the label in
        /// link slot 0.
        /// </summary>
        class VoteSplitRelation : RelationView
        {
            private UILabel label;

            public VoteSplitRelation(RelationLink link)
                : base(link)
            {
                label = link.GetLinkComponent<UILabel>(0);
            }

            /// <summary>
            /// The text is set on every spawn, so a reused header never keeps the text from its
            /// last use.
            /// </summary>
            public void SetText(string text)
            {
                UITool.SetText(label, text);
            }
        }
    }
}
