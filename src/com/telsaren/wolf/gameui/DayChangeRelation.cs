/*
 * Shows the day/night transition view and sets its top and bottom sprites to the dawn pair when
 * day is true, or to the dark pair otherwise.
 */
using com.brabenor.ui;
using com.priroria.relation;
using UnityEngine;

namespace com.telsaren.wolf.gameui
{
    public class DayChangeRelation : RelationView
    {
        private UISprite sprite_top;
        private UISprite sprite_bottom;

        public DayChangeRelation(RelationLink list) : base(list)
        {
            sprite_top = list.GetLinkComponent<UISprite>(0);
            sprite_bottom = list.GetLinkComponent<UISprite>(1);
        }

        public void ShowDayChange(bool day)
        {
            // The view is shown before the sprites change, so the same view can be reused for each
            // transition.
            Show();
            if (day)
            {
                AtlasDictionary.SetSprite(sprite_top, "Day_Dawn_Top");
                AtlasDictionary.SetSprite(sprite_bottom, "Day_Dawn_Bottom");
            }
            else
            {
                AtlasDictionary.SetSprite(sprite_top, "Day_Dark_Top");
                AtlasDictionary.SetSprite(sprite_bottom, "Day_Dark_Bottom");
            }
        }
    }

}
