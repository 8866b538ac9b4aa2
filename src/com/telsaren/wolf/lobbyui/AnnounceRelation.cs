/*
 * Popup that shows announcement text in a scrollable label and hides when its close button is
 * clicked.
 */
namespace com.telsaren.wolf.lobbyui
{
    using com.brabenor.ui;
    using com.priroria.relation;
    using UnityEngine;

    public class AnnounceRelation : RelationView
    {
        UILabel label_text;
        GameObject btn_close;
        UIScrollView scroll;

        public AnnounceRelation(RelationLink link)
            : base(link)
        {
            label_text = link.GetLinkComponent<UILabel>(0);
            btn_close = link.GetLinkObject(1);
            scroll = link.GetLinkComponent<UIScrollView>(2);
            UITool.RegistClickFun(btn_close, OnClose);
        }

        void OnClose(GameObject go)
        {
            Hide();
        }

        public void ShowAnnouce(string text)
        {
            Show();
            UITool.SetText(label_text, text);
            // The scroll view is reset after the text is set, so its position is recomputed for
            // the new text.
            UITool.ResetGrid(scroll, null);
        }
    }
}
