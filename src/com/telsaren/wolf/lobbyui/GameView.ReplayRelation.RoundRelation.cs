/*
 * Holds one replay round card whose title and body labels come from link slots 0 and 1.
 */
using com.telsaren.wolf.gameui;
using com.brabenor.ui;
using com.priroria.relation;
using UnityEngine;

namespace com.telsaren.wolf.lobbyui
{
    public partial class ReplayRelation : RelationView
    {
        private class RoundRelation : RelationView
        {
            UILabel label_title;
            UILabel label_text;

            public RoundRelation(RelationLink link)
                : base(link)
            {
                label_title = link.GetLinkComponent<UILabel>(0);
                label_text = link.GetLinkComponent<UILabel>(1);
            }

            /// <summary>
            /// Overwrites both labels; ShowReplay calls this once, right after creating the card.
            /// </summary>
            public void SetData(string title, string text)
            {
                UITool.SetText(label_title, title);
                UITool.SetText(label_text, text);
            }
        }
    }
}
