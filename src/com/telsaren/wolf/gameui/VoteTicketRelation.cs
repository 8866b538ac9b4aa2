/*
 * Fills one vote ticket with a player's avatar, a seat-number sprite and a marker that is shown
 * only when is_police is true. VoteListRelation places these tickets.
 */
using com.priroria.relation;
using com.brabenor.ui;
using UnityEngine;
using com.telsaren.wolf.gameui;


namespace com.telsaren.wolf.gameui
{
    /// <summary>
    /// 一个玩家的投票情况收集
    /// </summary>
    public class VoteTicketRelation : RelationView
    {
        private UITexture texture_avatar;
        private UISprite sprite_index;

        private GameObject go_police;

        public VoteTicketRelation(RelationLink link)
            : base(link)
        {
            texture_avatar = link.GetLinkComponent<UITexture>(0);
            sprite_index = link.GetLinkComponent<UISprite>(1);
            go_police = link.GetLinkObject(2);
        }

        internal void SetVote(WolfPlayer player, bool is_police)
        {
            WolfResTool.SetTexture(texture_avatar, player.GetInfo().head);
            // The seat number selects the number sprite.
            AtlasDictionary.SetSprite(sprite_index, WolfResTool.GetSpriteIndex(player.seat));
            go_police.SetActive(is_police);
        }
    }
}
