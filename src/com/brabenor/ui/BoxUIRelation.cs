/*
 * Message layer that spawns modal boxes from two prefabs and shows a timed hint label. ShowMessage
 * and ShowSelectBox instantiate a prefab under this view, reset its transform, give the box an
 * increasing depth and a reference back to this manager, and track it in list_boxes. Remove drops
 * one box from tracking, and DestroyAllBox destroys every tracked box. ShowHint shows the label
 * for three seconds, which OnUpdate counts down.
 */
using UnityEngine;
using System.Collections.Generic;
using com.priroria.relation;
namespace com.brabenor.ui
{
    public class BoxUIRelation:RelationView
    {
        public interface IBox
        {
            void Destroy();
        }

        /// <summary>
        /// Seconds left for the current hint; zero or below means no countdown is running.
        /// </summary>
        float clock;
        const float Duration_Hint = 3;
        RelationLink singe_prefab;
        RelationLink select_prefab;
        UILabel label_hint;
        /// <summary>
        /// Increased after each box is shown, so the first box gets 100, the next 101, and so on.
        /// DestroyAllBox does not reset it.
        /// </summary>
        int base_depth = 100;
        List<IBox> list_boxes;
        public BoxUIRelation(RelationLink link) : base(link)
        {
            singe_prefab = link.GetLinkList(0);
            select_prefab = link.GetLinkList(1);
            label_hint = link.GetLinkComponent<UILabel>(2);
            list_boxes = new List<IBox>();
            // The hint label stays hidden until the first ShowHint.
            label_hint.gameObject.SetActive(false);
        }

        public void ShowMessage(string text, MessageBoxRelation.Callback callback,bool close)
        {
            RelationLink link = GameObject.Instantiate(singe_prefab) as RelationLink;
            MessageBoxRelation tip = new MessageBoxRelation(link);
            // The copy is parented first and then given zero local position and unit scale, so it
            // sits at the layer's origin at its natural size whatever the prefab's own transform.
            link.transform.parent = GetGameObject().transform;
            link.transform.localPosition = Vector3.zero;
            link.transform.localScale =Vector3.one;
            // base_depth++ passes the current value and then increments it.
            tip.ShowMessage(text, callback,base_depth++,this, close);
            list_boxes.Add(tip);
        }

        public void ShowSelectBox(string text, SelectMessageBoxRelation.Callback callback, bool close)
        {
            RelationLink link = GameObject.Instantiate(select_prefab) as RelationLink;
            SelectMessageBoxRelation tip = new SelectMessageBoxRelation(link);
            link.transform.parent = GetGameObject().transform;
            link.transform.localPosition = Vector3.zero;
            link.transform.localScale = Vector3.one;
            tip.ShowMessage(text, callback, base_depth++, this,close);
            list_boxes.Add(tip);
        }

        /// <summary>
        /// Counts down the hint timer and hides the label once it reaches zero; the view's
        /// RelationHook ticks it every frame.
        /// </summary>
        public override void OnUpdate()
        {
            if (clock > 0)
            {
                clock -= Time.deltaTime;
                // With clock at 3 and 0.5-second frames, the label hides on the sixth frame. Later
                // frames skip the block because clock is no longer above zero.
                if (clock <= 0)
                {
                    label_hint.gameObject.SetActive(false);
                }
            }
        }

        public void ShowHint(string text)
        {
            label_hint.gameObject.SetActive(true);
            UITool.SetText(label_hint, StringTool.Format(text));
            // A new hint replaces the text and restarts the full three seconds, even while an
            // earlier hint is still showing.
            clock = Duration_Hint;
        }

        internal void DestroyAllBox()
        {
            if (list_boxes != null)
            {
                // Walking backwards keeps the loop valid even if a box's Destroy removes itself
                // from the list through Remove.
                for (int i = list_boxes.Count - 1; i >= 0; i--)
                {
                    list_boxes[i].Destroy();
                }
                list_boxes.Clear();
            }
        }

        internal void Remove(IBox messageBox)
        {
            // Boxes that are not tracked are ignored, so removing the same box twice does nothing
            // the second time.
            if (list_boxes.Contains(messageBox))
            {
                list_boxes.Remove(messageBox);
            }
        }
    }
}
