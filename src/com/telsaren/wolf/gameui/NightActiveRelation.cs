/*
 * Fills one night-activity row with the role's identity sprite, looked up through WolfResTool, and
 * the given hint text.
 */
using UnityEngine;

namespace com.telsaren.wolf.gameui
{
    public class NightActiveRelation : com.priroria.relation.RelationView
    {
        UISprite sprite_identify;
        UILabel label_hint ;

        public NightActiveRelation(com.priroria.relation.RelationLink link) : base(link)
        {
            sprite_identify = link.GetLinkComponent<UISprite>(0);
            label_hint = link.GetLinkComponent<UILabel>(1);
        }

        internal void SetData(WolfPlayer.Role role, string p)
        {
            com.brabenor.ui.AtlasDictionary.SetSprite(sprite_identify, WolfResTool.GetSpriteIdentify(role));
            com.brabenor.ui.UITool.SetText(label_hint, p);
        }
    }
}
