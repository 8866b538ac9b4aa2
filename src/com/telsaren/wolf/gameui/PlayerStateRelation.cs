/*
 * Lays out one player's name tag: a seat-index sprite, a background that marks either the local
 * player or another player, and a name label, placed horizontally from the label's current width
 * so the group stays centred.
 */
using com.brabenor.ui;
using com.priroria.relation;
using UnityEngine;
using com.brabenor.tool;

namespace com.telsaren.wolf.gameui
{
    public class PlayerStateRelation : RelationView
    {
        UILabel label_name;
        UISprite sprite_index;
        UISprite sprite_index_bg;
        private float pos_label_y;
        private float pos_sprite_y;

        public PlayerStateRelation(RelationLink link):base(link)
        {
            label_name = link.GetLinkComponent<UILabel>(0);
            sprite_index = link.GetLinkComponent<UISprite>(1);
            sprite_index_bg = link.GetLinkComponent<UISprite>(2);
            // The prefab's y positions are kept here because Set rewrites only x and zeroes z.
            pos_label_y = label_name.transform.localPosition.y;
            pos_sprite_y = sprite_index.transform.localPosition.y;
        }

        internal void Set(string p, int index, bool self)
        {
            UITool.SetText(label_name, p);
            label_name.Update();
            // Example: a label 100 wide gives with = 120, which puts the index sprite at x = -50
            // and the label at x = -20, keeping them 30 apart whatever the text.
            int with = label_name.width + 20;
            sprite_index.transform.localPosition = new Vector3(-with * 0.5f + 10, pos_sprite_y, 0);
            label_name.transform.localPosition = new Vector3(-with * 0.5f + 40, pos_label_y, 0);
            AtlasDictionary.SetSprite(sprite_index, WolfResTool.GetSpriteIndex(index));
            AtlasDictionary.SetSprite(sprite_index_bg, self ? "Player_Index_Self":"Player_Index_Other");
        }
    }
}
