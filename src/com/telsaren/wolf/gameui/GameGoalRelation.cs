/*
 * Shows the player's goal panel. It sets the identity sprite for the role, then a label giving the
 * seat number, the role title and the role description.
 */
using com.brabenor.ui;
using com.priroria.relation;
using UnityEngine;

namespace com.telsaren.wolf.gameui
{
    public class GameGoalRelation : RelationView
    {
        private UISprite sprite_identify;
        private UILabel label_identify_info;

        public GameGoalRelation(RelationLink list) : base(list)
        {
            sprite_identify = list.GetLinkComponent<UISprite>(0);
            label_identify_info = list.GetLinkComponent<UILabel>(1);
        }

        internal void ShowGoal(int seat, WolfPlayer.Role role)
        {
            Show();
            AtlasDictionary.SetSprite(sprite_identify, WolfResTool.GetSpriteIdentify(role));
            // seat is zero-based, so seat 0 is shown as seat 1.
            string html = string.Format("您的座位号是[{0}号]\n\n您的身份是[{1}] \n\n\n{2}",
                (seat + 1), data.WolfParse.GetRoleTitle(role), data.WolfParse.GetRoleDescription(role));
            UITool.SetText(label_identify_info, html);
        }
    }

}
