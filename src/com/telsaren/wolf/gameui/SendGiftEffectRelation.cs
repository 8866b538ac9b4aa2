/*
 * Plays gift animations from pooled effect views. PlayGiftAnim spawns an effect, parents it under
 * root_gifts, and passes the world start and end points converted into that root's local space.
 * The effect flies to the root's origin, pulses, then flies to the end while shrinking. When the
 * last move finishes, the effect calls back GiftAnimEnd, which recycles it. The pool's Deactive
 * step then reparents it under the disabled root_unused until it is spawned again.
 */
using UnityEngine;
using System.Collections;
using com.brabenor.tool;
using com.brabenor.ui;
using com.priroria.relation;

namespace com.telsaren.wolf.gameui
{
    public class SendGiftEffectRelation : RelationView
    {

        GameObject prefab_gift;
        Transform root_unused;
        Transform root_gifts;
        ObjectPoolExtend<GiftEffectRelation> pool;

        public SendGiftEffectRelation(RelationLink link) : base(link)
        {
            prefab_gift = link.GetLinkObject(0);
            root_unused = link.GetLinkComponent<Transform>(1);
            root_gifts = link.GetLinkComponent<Transform>(2);
            pool = new ObjectPoolExtend<GiftEffectRelation>(3, 10, root_unused, prefab_gift, OnCreateItem, PoolState);
            // With this root inactive, every pooled item parented under it is inactive in the
            // hierarchy and so is not drawn.
            root_unused.gameObject.SetActive(false);
        }

        private GiftEffectRelation OnCreateItem(int tag, params object[] objs)
        {
            // objs[0] is expected to be the new item's GameObject carrying a RelationLink, which
            // becomes the effect view.
            GameObject go = (GameObject)objs[0];
            go.transform.localPosition = new Vector3(-1000, -1000, 0);
            RelationLink link = go.GetComponent<RelationLink>();
            GiftEffectRelation gift = new GiftEffectRelation(link);
            return gift;
        }

        void PoolState(PoolFunctionType type, int tag, params object[] objs)
        {
            GiftEffectRelation gift = (GiftEffectRelation)objs[0];
            // The implicit bool check on the GameObject also skips items whose GameObject has
            // already been destroyed.
            if (gift != null && gift.GetGameObject())
            {
                switch (type)
                {
                    case PoolFunctionType.Active:
                        break;
                    case PoolFunctionType.Deactive:
                        // Recycled items return to the disabled root and to the same (-1000,
                        // -1000) local spot that new items start at.
                        gift.GetGameObject().transform.parent = root_unused;
                        gift.GetGameObject().transform.localPosition = new Vector3(-1000, -1000, 0);
                        break;
                    case PoolFunctionType.Destroy:
                        GameObject.Destroy(gift.GetGameObject());
                        break;
                }
            }
        }

        void GiftAnimEnd(GiftEffectRelation gift)
        {
            pool.Recycle(gift);
        }

        /// <summary>
        /// 播放礼物动效
        /// </summary>
        /// <param name="pos_start">播放起始位置</param>
        /// <param name="pos_end">播放中止位置</param>
        public void PlayGiftAnim(string icon, Vector3 pos_start, Vector3 pos_end)
        {
            this.Show();
            GiftEffectRelation t = pool.Spawn();
            t.GetGameObject().transform.parent = root_gifts;
            t.GetGameObject().transform.localPosition = new Vector3(-500, -500, 0);
            // Passing true sends the effect to the centre first; GiftAnimEnd is the callback that
            // returns it to the pool.
            t.Play(icon, root_gifts.InverseTransformPoint(pos_start), root_gifts.InverseTransformPoint(pos_end), true, GiftAnimEnd);
        }

        public delegate void GiftEffectOver(GiftEffectRelation gift);
        public class GiftEffectRelation : RelationView
        {
            GiftEffectOver over;
            UISprite gift;
            TweenPosition tp;
            TweenScale ts;
            int curr_play_time;
            Vector3 move_end;

            public GiftEffectRelation(RelationLink link) : base(link)
            {
                gift = link.GetLinkComponent<UISprite>(0);
                tp = GetGameObject().GetComponent<TweenPosition>();
                ts = GetGameObject().GetComponent<TweenScale>();
                // The finish callback is attached once here and serves every move tween of this
                // effect across reuses.
                TPosition().SetOnFinished(MovePlayOver);
            }

            public void Play(string icon, Vector3 start, Vector3 end, bool move_screen_center, GiftEffectOver over)
            {
                curr_play_time = 0;
                AtlasDictionary.SetSprite(gift, icon);
                this.over = over;
                move_end = end;
                // curr_play_time counts finished position tweens. With 100, the first finished
                // move makes it 101, which hits the default case and ends at once. From 0, the
                // first finish reaches 1 and starts the pulse, and the second finish (2) ends.
                if(!move_screen_center) curr_play_time = 100;

                TweenPosition(0.5f, start, move_screen_center ? Vector3.zero :  end);
                TweenScale(0.5f, 0.5f, 1f, UITweener.Style.Once);
            }

            private void MovePlayOver()
            {
                curr_play_time++;
                switch (curr_play_time)
                {
                    case 1:
                        // The coroutine runs on the shared "main" MonoBehaviour from DataManager
                        // rather than on this effect's GameObject.
                        DataManager.Get<MonoBehaviour>("main").StartCoroutine(PlayScale());
                        break;
                    default:
                        if (over != null) over(this);
                        
                        break;
                }
            }

            TweenPosition TPosition()
            {
                if (tp == null)
                    tp = GetGameObject().AddComponent<TweenPosition>();
                return tp;
            }

            TweenScale TScale()
            {
                if (ts == null)
                    ts = GetGameObject().AddComponent<TweenScale>();
                return ts;
            }

            IEnumerator PlayScale()
            {
                // PingPong at 0.25 s per leg, between the current scale and 1.5, gives two full
                // pulses during the one-second wait before the final move.
                TweenScale(0.25f, GetGameObject().transform.localScale.x, 1.5f, UITweener.Style.PingPong);
                yield return new WaitForSeconds(1f);
                // This second move's finish triggers MovePlayOver again, which then calls the over
                // callback.
                TweenPosition(0.5f, GetGameObject().transform.localPosition, move_end);
                TweenScale(0.5f, GetGameObject().transform.localScale.x, 0.2f, UITweener.Style.Once);
            }

            void TweenScale(float duration, float start_size, float end_size, UITweener.Style style)
            {
                TScale().from = new Vector3(start_size, start_size, start_size);
                TScale().to = new Vector3(end_size, end_size, end_size);
                TScale().duration = duration;
                TScale().style = style;
                // Resetting before PlayForward makes a reused tweener restart from the new from
                // value instead of continuing its last run.
                TScale().ResetToBeginning();
                TScale().PlayForward();
            }

            void TweenPosition(float duration, Vector3 start, Vector3 end)
            {
                TPosition().from = start;
                TPosition().to = end;
                TPosition().duration = duration;
                TPosition().ResetToBeginning();
                TPosition().PlayForward();
            }
        }

    }
}
