/*
 * Lays out the result of one vote. The chosen player's ticket replaces the waiver marker, and the
 * followers' tickets are placed on a three-column grid anchored by two reference transforms. The
 * collider height is then resized to the number of rows.
 */
using com.priroria.relation;
using UnityEngine;
using com.telsaren.wolf.gameui;


namespace com.telsaren.wolf.gameui
{
    public class VoteListRelation : RelationView
    {

        private GameObject go_waiver;

        /// <summary>
        /// t1 marks the first grid cell. t2 gives the third column's x and the second row's y.
        /// </summary>
        private Transform t1;
        private Transform t2;

        private UIWidget widget_collider;

        public VoteListRelation(RelationLink link)
            : base(link)
        {
            go_waiver = link.GetLinkObject(0);
            t1 = link.GetLinkComponent<Transform>(1);
            t2 = link.GetLinkComponent<Transform>(2);

            widget_collider = link.GetLinkComponent<UIWidget>(3);
        }

        internal void SetVote(VoteTicketRelation target, VoteTicketRelation[] followers)
        {
            if (target == null)
            {
                // A null target means the vote was waived, so the marker stays visible and no
                // target ticket is placed.
                go_waiver.SetActive(true);
            }
            else
            {
                go_waiver.SetActive(false);
                SetTicketPostion(target, go_waiver.transform.localPosition);
            }

            Vector3 t1_p = t1.localPosition;
            Vector3 t2_p = t2.localPosition;
            // Column spacing is half the t1 to t2 horizontal distance, so column 2 lands on t2's
            // x.
            float offset = (t2_p.x - t1_p.x) * 0.5f;
            float line = t2_p.y - t1_p.y;
            for (int ii = 0; ii < followers.Length; ii++)
            {
                int index_x = ii % 3;
                int index_y = ii / 3;
                Vector3 target_position = t1_p + new Vector3(offset * index_x, line * index_y);
                SetTicketPostion(followers[ii], target_position);
            }

            // Rows used is the ceiling of followers / 3, and is never below 1. With 0 followers,
            // -1 / 3 truncates to 0, giving 1 row and height 160. With 4 followers there are 2
            // rows, so 2 * 130 + 30 = 290.
            int count = (followers.Length - 1) / 3 + 1;
            widget_collider.height = count * (120 + 10) + 30;
        }

        private void SetTicketPostion(VoteTicketRelation target, Vector3 vector3)
        {
            Transform go = target.GetGameObject().transform;
            // The ticket is reparented under this view, so the positions above are in its local
            // space.
            go.parent = GetGameObject().transform;
            go.localPosition = vector3;
            go.localScale = Vector3.one;
        }
    }
}
