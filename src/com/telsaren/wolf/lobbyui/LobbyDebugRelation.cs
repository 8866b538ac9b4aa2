/*
 * Adds a lobby debug panel. One button forwards a robot-touch call to DebugMode. Seven identity
 * buttons each set DebugMode's debug role to the matching entry of roles and mark the chosen
 * button. A toggle button shows or hides the panel body, which starts hidden each time the view is
 * enabled.
 */
using UnityEngine;
using com.priroria.relation;
using com.brabenor.ui;
using com.brabenor.tool;

namespace com.telsaren.wolf.lobbyui
{
    public class LobbyDebugRelation : RelationView
    {
        GameObject btn_robot_touch;
        IdentifyButton[] btn_identify;

        /// <summary>
        /// Index i is the role chosen by the identity button at link index 1 + i. Its length
        /// matches the seven buttons built below.
        /// </summary>
        public WolfPlayer.Role[] roles = new WolfPlayer.Role[]
        {  
            WolfPlayer.Role.Villiage,
            WolfPlayer.Role.Werewolf,
            WolfPlayer.Role.Witch,
            WolfPlayer.Role.Prophet,
            WolfPlayer.Role.Hunter,
            WolfPlayer.Role.Guard,
            WolfPlayer.Role.Unkown
        };


        GameObject go_debug;

        GameObject btn_visable;

        public LobbyDebugRelation(RelationLink link)
            :base(link)
        {
            btn_robot_touch = link.GetLinkObject(0);

            btn_identify = new IdentifyButton[7];
            for (int i = 0; i < btn_identify.Length;i++ )
            {
                btn_identify[i] = new IdentifyButton(link.GetLinkObject(1 + i), OnIdenetify, i);
            }
            go_debug = link.GetLinkObject(8);
            btn_visable = link.GetLinkObject(9);

            UITool.RegistClickFun(btn_robot_touch, OnRobotTouch);
            UITool.RegistClickFun(btn_visable, OnViable);
            
        }

        void OnViable(GameObject go)
        {
            go_debug.SetActive(!go_debug.activeSelf);
        }

        public override void OnEnable()
        {
            base.OnEnable();
            go_debug.SetActive(false);
        }


        void OnRobotTouch(GameObject go)
        {
             DebugMode.OnRobotTouch();
        }

        void OnIdenetify(int index)
        {
            // UITool.SetButtonState receives false for the chosen button and true for the other
            // six, which marks the selection.
            DebugMode.SetDebugRole(roles[index]);
            for (int i = 0; i < btn_identify.Length; i++)
            {
                UITool.SetButtonState(btn_identify[i].btn, index != i);
            }
        }

        void Update()
        {
        }



        /// <summary>
        /// Links one button to a fixed index, so that one shared callback can tell the buttons
        /// apart.
        /// </summary>
        public class IdentifyButton
        {
           public delegate void OnIdentifySelect(int index);
           public int index;
           OnIdentifySelect fun;
           public GameObject btn;
           public IdentifyButton(GameObject btn, OnIdentifySelect fun,int index)
           {
               this.btn = btn;
               this.index  = index;
               this.fun = fun;
               UITool.RegistClickFun(btn,OnClick);
           }

           void OnClick(GameObject go)
           {
               fun(index);
           }
        }
    }
}
