/*
 * Shows the replay of a finished game: a scrollable table of round cards and the players seated in
 * two columns. ShowReplay destroys the old round cards and creates one per entry in
 * result.replay.rounds with its title and text. It then resets the table and calls InitPlayer with
 * the players and the viewer's seat. InitPlayer keeps its seat views between calls while the
 * player count is unchanged and only refreshes their data.
 */
using com.telsaren.wolf.gameui;
using com.brabenor.tool;
using com.brabenor.ui;
using com.priroria.relation;
using UnityEngine;

namespace com.telsaren.wolf.lobbyui
{
    public partial class ReplayRelation : RelationView
    {
        GameObject btn_close;

        RelationLink prefab_round;
        UIScrollView scroll;
        UITable table;

        /// <summary>
        /// Link slots: 0 close button, 1 scroll view, 2 table, 3 round prefab, 5-7 column anchors,
        /// 8 player prefab; slot 4 is not read here.
        /// </summary>
        public ReplayRelation(RelationLink link)
            : base(link)
        {
            btn_close = link.GetLinkObject(0);

            scroll = link.GetLinkComponent<UIScrollView>(1);
            table = link.GetLinkComponent<UITable>(2);
            prefab_round = link.GetLinkList(3);

            UITool.RegistClickFun(btn_close, OnCloseClick);

            pos_lt = link.GetLinkComponent<Transform>(5);
            pos_rt = link.GetLinkComponent<Transform>(6);
            pos_rb = link.GetLinkComponent<Transform>(7);
            prefab_player = link.GetLinkList(8);
        }

        private void OnCloseClick(GameObject go)
        {
            Hide();
        }

        public override void OnEnable()
        {
            base.OnEnable();
        }
        /// <summary>
        /// Round cards are rebuilt on each ShowReplay. Player seats are reused while the player
        /// count stays the same and rebuilt when it changes.
        /// </summary>
        RoundRelation[] rounds;
        RelationLink prefab_player;
        Transform pos_lt;
        Transform pos_rt;
        Transform pos_rb;
        ReplayerRelation[] players;
        /// <summary>
        /// Seat views are created sized to info.Length. Later calls with the same length only
        /// refresh them; a different length rebuilds them.
        /// </summary>
        internal void InitPlayer(WolfPlayer[] info, int seat_player)
        {
            if (players != null && players.Length != info.Length)
            {
                for (int j = 0; j < players.Length; j++)
                {
                    Object.Destroy(players[j].GetGameObject());
                }
                players = null;
            }
            if (players == null)
            {
                Transform root = GetGameObject().transform;
                // These locals shadow the fields: they hold anchor positions, and only their y
                // difference is used as the column height.
                Vector3 pos_lt = this.pos_lt.localPosition;
                Vector3 pos_rb = this.pos_rb.localPosition;
                // Players split into two columns of half each, rounding up; 7 players give half 4,
                // so indices 0-3 go left and 4-6 right.
                int half = (info.Length + 1) / 2;
                players = new ReplayerRelation[info.Length];
                for (int i = 0; i < info.Length; i++)
                {
                    RelationLink player = GameObject.Instantiate(prefab_player) as RelationLink;
                    Transform trans = player.transform;
                    // row is the slot within the column; col 0 uses the left anchor, col 1 the
                    // right.
                    int row = i % half;
                    int col = i / half;
                    if (col == 0)
                    {
                        trans.parent = this.pos_lt;
                    }
                    else
                    {
                        trans.parent = this.pos_rt;
                    }
                    trans.localScale = UnityEngine.Vector3.one;
                    // With a single row the fraction below would divide by zero, so that seat sits
                    // at the midpoint instead.
                    if (half == 1)
                    {
                        trans.localPosition = new Vector3(0, Mathf.Lerp(0, pos_rb.y - pos_lt.y, 0.5f), 0);
                    }
                    else
                    {
                        // Rows spread evenly between the anchor and the pos_rb offset; half 4 puts
                        // rows at 0, 1/3, 2/3 and 1 of pos_rb.y minus pos_lt.y.
                        trans.localPosition = new Vector3(0, Mathf.Lerp(0, pos_rb.y - pos_lt.y, (float)row / (half - 1)), 0);
                    }
                    ReplayerRelation rr = new ReplayerRelation(player);
                    // Right-column seats are flipped.
                    rr.SetFlip(col == 1);
                    players[i] = rr;
                }
            }
            // Runs on every call so reused seats get fresh data; only the seat whose index equals
            // seat_player is marked, and an out-of-range value marks none.
            for (int i = 0; i < info.Length; i++)
            {
                ReplayerRelation rr = players[i];
                rr.SetPlayer(i, info[i], i == seat_player);
            }
        }

        public void ShowReplay(GameResult result)
        {
            Show();
            if (rounds != null)
            {
                for (int j = 0; j < rounds.Length; j++)
                {
                    Object.Destroy(rounds[j].GetGameObject());
                }
                rounds = null;
            }

            // result.replay and its rounds must be non-null.
            ReplayNew replay = result.replay;
            var replays = replay.rounds;
            rounds = new RoundRelation[replays.Length];
            for (int i = 0; i < rounds.Length; i++)
            {
                RelationLink round = Object.Instantiate(prefab_round);
                RoundRelation card_detail = new RoundRelation(round);
                card_detail.SetData(replays[i].GetTitle(), replays[i].GetText());
                Transform trans = card_detail.GetGameObject().transform;
                // Cards are parented to the table at zero position and unit scale; ResetTable
                // below lays them out.
                trans.parent = table.transform;
                trans.localPosition = Vector3.zero;
                trans.localScale = Vector3.one;
                rounds[i] = card_detail;
            }
            UITool.ResetTable(scroll, table);

            InitPlayer(result.players, result.seat_player);
        }
    }
}
