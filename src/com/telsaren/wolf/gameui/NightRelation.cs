/*
 * Lists the night actions for the current match mode and shows a countdown. InitMode destroys the
 * previous rows and builds one NightActiveRelation per role pair in roles whose count in the mode
 * is above zero. It parents each row under the table and ends by hiding the view. StartTimer shows
 * the time label, and UpdateTime rewrites it in whole seconds.
 */
using UnityEngine;
using System.Collections.Generic;

namespace com.telsaren.wolf.gameui
{
    public class NightRelation : com.priroria.relation.RelationView
    {
        com.priroria.relation.RelationLink go_prefab ;
        UIScrollView scroll;
        UITable table;

        UILabel label_time;

        List<NightActiveRelation> activtes;
         /// <summary>
         /// Flat list of pairs: each role is followed by its hint text, read as roles[i &lt;&lt; 1]
         /// and roles[(i &lt;&lt; 1) + 1].
         /// </summary>
         object[] roles= new object[] {
            WolfPlayer.Role.Werewolf,"狼人正在杀人",
            WolfPlayer.Role.Prophet,"预言家正在验明身份",
            WolfPlayer.Role.Witch,"女巫使用毒药或解药",
            WolfPlayer.Role.Guard,"守卫选择守护目标",
        };

        public NightRelation(com.priroria.relation.RelationLink link) : base(link)
        {
            go_prefab = link.GetLinkList(0);
            scroll= link.GetLinkComponent<UIScrollView>(1);
            table= link.GetLinkComponent<UITable>(2);
            label_time= link.GetLinkComponent<UILabel>(3);

            activtes = new List<NightActiveRelation>();
        }
        public void InitMode(MatchMode mode)
        {
            Show();
            // Destroying the old rows first lets InitMode run again for a new mode without
            // duplicating entries.
            for (int i = 0; i < activtes.Count; i++)
            {
                GameObject.Destroy(activtes[i].GetGameObject());
            }
            activtes.Clear();
            com.brabenor.ui.UITool.ResetTable(scroll, table);
            // roles.Length >> 1 is the pair count; with 8 items that is 4, and i = 2 reads
            // roles[4] (Witch) and roles[5] (its text).
            for (int i = 0; i < roles.Length >> 1; i++)
            {
                WolfPlayer.Role role = (WolfPlayer.Role)roles[i << 1];
                // mode.roles is indexed by the role's enum value, and a count above zero means
                // that role is in this match.
                if (mode.roles[(int)role] > 0)
                {
                    string text = (string)roles[(i << 1) + 1];
                    NightActiveRelation nar=CreateAcvitity(role, text);
                    activtes.Add(nar);
                }
            }
            // The table is reset again after the rows are added, and the view is then hidden, so
            // callers must show it themselves.
            com.brabenor.ui.UITool.ResetTable(scroll, table);
            Hide();
        }

        NightActiveRelation CreateAcvitity(WolfPlayer.Role role,string text)
        {
            com.priroria.relation.RelationLink link=GameObject.Instantiate(go_prefab);
            Transform t =link.transform;
            NightActiveRelation nar = new NightActiveRelation(link);
            // The row is placed at zero under the table so the table's layout decides its final
            // position.
            t.parent = table.transform;
            t.localScale = Vector3.one;
            t.localPosition = Vector3.zero;
            nar.SetData(role, text);
            return nar;
        }

        public void StartTimer(float t)
        {
            label_time.gameObject.SetActive(true);
            UpdateTime(t);
        }

        public void UpdateTime(float time)
        {
            // The "f0" format drops decimals by rounding, so 12.6 seconds shows as 13.
            string text = string.Format("{0}秒", time.ToString("f0"));
            com.brabenor.ui.UITool.SetText(label_time, text);
        }

    public override void OnUpdate()
        {
            base.OnUpdate();
        }
    }
}
