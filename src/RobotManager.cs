/*
 * Spawns and ticks the automated players for debug sessions. Start subscribes to debug events and
 * reads the default host. A Login debug event builds one Robot per account entry from a linked
 * prefab, then starts them all one second later. Update advances every robot and the optional
 * RobotTouch each frame.
 */
using UnityEngine;
using com.priroria.relation;
using System.Collections.Generic;
using com.brabenor.tool;
using System.Linq;

public class RobotManager : MonoBehaviour {

    RelationLink prefab_robot;
    Robot[] robots;
    RobotTouch robot_touch;
    string host;

    void Start()
    {
        DontDestroyOnLoad(this.gameObject);

        DebugMode.event_debug.RegistEvent(DebugMode.DebugEvent.Login, OnLogin);
        DebugMode.event_debug.RegistEvent(DebugMode.DebugEvent.SetSSO, OnSetSSO);
        DebugMode.event_debug.RegistEvent(DebugMode.DebugEvent.RobotTouchEnable, OnRobotTouch);
        DebugMode.event_debug.RegistEvent(DebugMode.DebugEvent.Enable, OnDebugEnable);
        prefab_robot = GetComponent<RelationLink>().GetLinkList(0);

		Config config_account=DataManager.Get<Config>("config_account");
		host=config_account.GetValue("ip");
	}

    private void OnDebugEnable(object[] objs)
    {
        robot_touch = new RobotTouch();

    }

    private void OnRobotTouch(object[] objs)
    {
        Debug.Log("OnRobot Touch=" + robot_touch);
        if (robot_touch != null)
        {
            robot_touch.SetEnable(true);
        }
    }

    void OnLogin(object[] objs){
		List<string> list_user_id = (List<string>)objs [0];
		List<string> list_user_passwd=( List<string> ) objs [1];
        List<Robot> list_robots = new List<Robot>();
        string avatar = string.Format("normal|{0}|avatar", list_user_id.Count);
		// Starts at index 1, so the first user and password entry gets no robot; both lists are
		// read at the same index.
		for (int i = 1; i < list_user_id.Count; i++) {
			RelationLink item=Instantiate(prefab_robot) as RelationLink;
			item.transform.parent = transform;
            Robot robot = new Robot(item, list_user_id[i], list_user_passwd[i], avatar);
            list_robots.Add(robot);
		}
        robots = list_robots.ToArray();
        // Start is deferred by one second through the shared delay timer, and Login reads host at
        // that moment, so a SetSSO event arriving earlier changes the host the robots use.
        DataManager.Get<DelayTimer>("delay_timer").Add(Login, 1.0f);
	}

    void OnSetSSO(object[] objs)
    {
        host = (string)objs[0];
    }

    void Login(object[] objs)
    {
		for (int i = 0; i < robots.Length; i++) {
			robots [i].Start (host);
		}
	}

	void Update () {
        if (robots != null)
        {
            for (int i = 0; i < robots.Length; i++)
            {
                robots[i].Update(Time.deltaTime);
            }
        }

        if( robot_touch!=null )
        {
            robot_touch.Update(Time.deltaTime);
        }
	}
}
