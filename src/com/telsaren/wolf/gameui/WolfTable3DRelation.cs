/*
 * Drives the 3D round table. Chairs and character models sit on an ellipse around the table root.
 * A pivot (cam_center) tweens to face whoever is speaking, and head viewport positions are fed to
 * the player panel so the 2D player UI follows the models. Models are cached by user id.
 * LoadingScene destroys all of them and rebuilds the chairs, so models created before it are lost.
 * NewCharactor preloads hidden models, InitPlayer places and seats them and parents cam under seat
 * 0, and the Show methods switch between table, crystal-ball and live-video modes.
 */
using System.Collections.Generic;
using com.brabenor.tool;
using com.priroria.relation;
using UnityEngine;

namespace com.telsaren.wolf.gameui
{
    /// <summary>
    /// 3D圆桌场景
    /// </summary>
    public class WolfTable3DRelation : RelationView
    {
        /// <summary>
        /// Hidden at construction. BindMainCamera parents it under seat 0's model, and LoadingScene
        /// returns it to the table root.
        /// </summary>
        private Transform cam;
        private GameObject back_camera_root;
        private GameObject prefab_chair;
        /// <summary>
        /// Yaw pivot turned by drags and by the speaker tween; its child Camera is used for
        /// viewport projections.
        /// </summary>
        private Transform cam_center;
        /// <summary>
        /// Indexed by seat number. After LoadingScene it holds nulls until InitPlayer fills it.
        /// </summary>
        private Charactor3DRelation[] charactors;
        private GameObject[] go_chairs;
        private GameObject go_crystal_scene;
        private Transform cam_crytal_ball;
        private GameObject go_crytal_ball;
        private WolfRelationManager manager;
        private GameObject root_live;
        private MeshRenderer mesh_live;
        private MeshRenderer mesh_live_bg;
        /// <summary>
        /// Gates UpdateUIState. ShowScene sets it true; LoadingScene and ShowCrystalBall set it
        /// false.
        /// </summary>
        private bool update_user_state;
        private ITweenFunction tween_cam;
        /// <summary>
        /// User id to model. It survives repeated InitPlayer calls and is cleared only by
        /// LoadingScene.
        /// </summary>
        private Dictionary<string, Charactor3DRelation> dic;
        /// <summary>
        /// Seat currently speaking, -1 for none. Drag rotation works only at -1 or 0; per-frame
        /// LookAt runs only above 0.
        /// </summary>
        private int focus_cam = -1;
        /// <summary>
        /// Seat watched by the crystal-ball camera, -1 for none.
        /// </summary>
        private int focus_crytal = -1;
        /// <summary>
        /// Model names under Resources/Charactor: index 0 when male is true, index 1 otherwise.
        /// </summary>
        public string[] data = new string[] { "nanzhujue_g", "nvzhujue_g" };
        /// <summary>
        /// Semi-axes of the seating ellipse along X (width) and Z (deep), shared by chair and model
        /// placement.
        /// </summary>
        private float width = 2.5f;
        private float deep = 2.5f;

        public WolfTable3DRelation(RelationLink link, WolfRelationManager manager)
            : base(link)
        {
            this.manager = manager;
            cam = link.GetLinkComponent<Transform>(0);
            back_camera_root = link.GetLinkObject(1);
            cam_center = link.GetLinkComponent<Transform>(3);
            go_crystal_scene = link.GetLinkObject(4);
            cam_crytal_ball = link.GetLinkComponent<Transform>(5);
            go_crytal_ball = link.GetLinkObject(6);
            root_live = link.GetLinkObject(7);
            mesh_live = link.GetLinkComponent<MeshRenderer>(8);
            mesh_live_bg = link.GetLinkComponent<MeshRenderer>(9);
            // The table starts with the seat camera off and the pivot camera on.
            cam.gameObject.SetActive(false);
            cam_center.gameObject.SetActive(true);
            DataManager.Get<EventManager<SceneEvent>>("event_scene").RegistEvent(SceneEvent.Table_Drag, OnTableDrag);
            dic = new Dictionary<string, Charactor3DRelation>();
            tween_cam = new ITweenFunction();
        }

        private void OnTableDrag(object[] objs)
        {
            // objs[0] must be a boxed Vector2; only x is used, at 0.5 degrees per unit.
            Vector2 delta = (Vector2)objs[0];
            if (focus_cam <= 0)
            {
                cam.Rotate(Vector3.up, delta.x * 0.5f, Space.World);
                // 限制视角范围
                Vector3 angles = cam.localEulerAngles;
                // Keeps the yaw in the front half from 270 through 0 to 90. Example: 200 snaps to
                // 270 and 100 snaps to 90. Exactly 180 is left unchanged.
                if (angles.y < 270f && angles.y > 180f)
                {
                    angles.y = 270f;
                    cam.localEulerAngles = angles;
                }
                else if (angles.y > 90f && angles.y < 180f)
                {
                    angles.y = 90f;
                    cam.localEulerAngles = angles;
                }
                // The pivot turns by the same delta, so the projections in UpdateUIState follow
                // the drag.
                cam_center.Rotate(Vector3.up, delta.x * 0.5f, Space.World);
                UpdateUIState();
            }
        }

        public void InitPlayer(WolfPlayer[] player)
        {
            charactors = new Charactor3DRelation[player.Length];
            // A negative step walks the seats one way round the ellipse. With 4 players, seat 0 is
            // at (0, 0, -2.5) and seat 1, at angle -π/2, is at (-2.5, 0, 0).
            float angle_step = -Mathf.PI * 2 / player.Length;
            Vector3 origin = new Vector3(0f, 0f, 0f);
            // World position of the table root; LookAt takes world coordinates, so each model
            // faces the center.
            Vector3 center = GetGameObject().transform.TransformPoint(origin);
            for (int i = 0; i < player.Length; i++)
            {
                WolfPlayerInfo info = player[i].GetInfo();
                // A cached model keeps the avatar it was created with; the empty avatar here only
                // matters when the model is created on this call.
                Charactor3DRelation charactor = GetCharactor(info.user_id, string.Empty, info.male);
                Transform tran = charactor.GetGameObject().transform;
                charactor.GetGameObject().SetActive(true);
                int index = GetIndex(i);
                charactors[index] = charactor;
                float angle = index * angle_step;
                float x = Mathf.Sin(angle) * width;
                float z = -Mathf.Cos(angle) * deep;
                tran.name = "Charactor_" + index;
                tran.localPosition = origin + new Vector3(x, 0f, z);
                tran.LookAt(center);
                charactor.PlaySit();
            }
            // Parents the view camera under seat 0's model. SetPlayerTalk(-1) then clears any
            // previous speaker highlight.
            BindMainCamera(charactors[0]);
            SetPlayerTalk(-1);
        }

        private Charactor3DRelation GetCharactor(string user_id, string avatar, bool male)
        {
            if (dic.ContainsKey(user_id))
            {
                return dic[user_id];
            }
            return NewCharactor(user_id, male, avatar);
        }

        private void BindMainCamera(Charactor3DRelation c)
        {
            GameObject go = c.GetGameObject();
            // Assigning Transform.parent keeps the camera's world position; only its parent
            // changes.
            cam.parent = go.transform;
        }

        /// <summary>
        /// 镜头转向发言的玩家
        /// </summary>
        /// <param name="seat"></param>
        internal void SetPlayerTalk(int seat)
        {
            // An out-of-range seat becomes -1. That clears the old highlight, and OnUpdate stops
            // advancing the tween, leaving the pivot where it is.
            int index = GetIndex(seat);
            if (focus_cam >= 0)
            {
                Charactor3DRelation last = charactors[focus_cam];
                last.SetTalk(false);
            }
            focus_cam = index;
            if (focus_cam >= 0)
            {
                Charactor3DRelation talker = charactors[index];
                talker.SetTalk(true);
                // Atan2(x, z) gives the yaw in degrees with 0 along +Z. A talker at (0, 0, -2.5)
                // relative to the pivot gives 180.
                Vector3 dir = talker.GetGameObject().transform.localPosition - cam_center.localPosition;
                float from = cam_center.localEulerAngles.y;
                float to = Mathf.Atan2(dir.x, dir.z) * Mathf.Rad2Deg;
                // Unwraps the target so the tween takes the short way round. Example: from 350 and
                // to 10 differ by 340, so to becomes 370, a 20-degree turn.
                if (from - to > 180f)
                {
                    to += 360f;
                }
                else if (from - to < -180f)
                {
                    to -= 360f;
                }
                Debug.Log("------------------------------------------Calc angle   Statrt=" + cam_center.localEulerAngles.y + "    " + to + "   " + dir);
                // The last argument grows from 0.5 at differences of 30 degrees or less to 1 at
                // 180, because InverseLerp clamps. Example: a 105-degree difference gives t 0.5
                // and 0.75.
                tween_cam.SetParam(from, to, ITweenFunction.EaseType.easeInCirc, Mathf.Lerp(0.5f, 1f, Mathf.InverseLerp(30f, 180f, Mathf.Abs(from - to))));
            }
        }

        private int GetIndex(int seat)
        {
            // Seats map to array slots one to one. charactors must already exist.
            if (seat < 0 || seat >= charactors.Length)
            {
                return -1;
            }
            return seat;
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            // Seat 0 is not included because cam is a child of seat 0's model, so it only looks at
            // other speakers' heads.
            if (focus_cam > 0)
            {
                Charactor3DRelation charactor = charactors[focus_cam];
                cam.LookAt(charactor.GetHead(), Vector3.up);
            }
            if (focus_cam >= 0)
            {
                // Once the tween ends the pivot stays put, but the UI refresh continues every
                // frame while any seat is focused.
                if (!tween_cam.IsOver())
                {
                    float angle = tween_cam.Update(Time.deltaTime);
                    cam_center.localEulerAngles = new Vector3(0f, angle, 0f);
                }
                UpdateUIState();
            }
            if (focus_crytal >= 0)
            {
                Charactor3DRelation charactor = charactors[focus_crytal];
                cam_crytal_ball.LookAt(charactor.GetHead(), Vector3.up);
            }
        }

        /// <summary>
        /// 刷新玩家UI在屏幕上的位置
        /// </summary>
        private void UpdateUIState()
        {
            // Skipped while loading or in crystal mode, when charactors may still hold nulls.
            if (!update_user_state)
            {
                return;
            }
            // Requires every charactors entry to be filled, which holds after InitPlayer; the
            // player panel receives seat i with its head's viewport point.
            Camera camera = cam_center.GetComponentInChildren<Camera>();
            for (int i = 0; i < charactors.Length; i++)
            {
                Vector3 view_pos = camera.WorldToViewportPoint(charactors[i].GetHead().position);
                manager.GetPlayerManager().UpdatePlayerState(i, view_pos);
            }
        }

        internal void LoadingCharactor(WolfPlayerInfo info)
        {
            // Preloads with the player's avatar, so InitPlayer later reuses this model.
            NewCharactor(info.user_id, info.male, info.avater);
        }

        public Charactor3DRelation NewCharactor(string user_id, bool male, string avatar)
        {
            if (dic.ContainsKey(user_id))
            {
                return dic[user_id];
            }
            // Duplicate ids return the cached model, so dic.Add below never sees a repeated key.
            string model = this.data[male ? 0 : 1];
            GameObject prefab = Resources.Load("Charactor/" + model) as GameObject;
            GameObject go = Object.Instantiate<GameObject>(prefab);
            Transform tran = go.transform;
            // After parenting, local scale is reset to the prefab's own value.
            tran.parent = GetGameObject().transform;
            tran.localScale = prefab.transform.localScale;
            Charactor3DRelation charactor = new Charactor3DRelation(go.GetComponent<RelationLink>());
            charactor.SetAvatar(avatar);
            // Stays hidden until InitPlayer activates and places it.
            charactor.GetGameObject().SetActive(false);
            dic.Add(user_id, charactor);
            return charactor;
        }

        internal void LoadingScene(string p, int charactors_size)
        {
            // Stops UI refresh and moves cam off any character first, so destroying the models
            // does not take the camera with them.
            update_user_state = false;
            cam.parent = GetGameObject().transform;
            foreach (KeyValuePair<string, Charactor3DRelation> pair in dic)
            {
                Object.Destroy(pair.Value.GetGameObject());
            }
            dic.Clear();
            focus_crytal = -1;
            focus_cam = -1;
            if (charactors != null)
            {
                for (int i = 0; i < charactors.Length; i++)
                {
                    if (charactors[i] != null && charactors[i].GetGameObject() != null)
                    {
                        Object.Destroy(charactors[i].GetGameObject());
                    }
                    // go_chairs is read with the same index, so it must be at least as long as
                    // charactors. That holds when InitPlayer used the same seat count as the
                    // previous LoadingScene.
                    if (go_chairs[i] != null)
                    {
                        Object.Destroy(go_chairs[i]);
                    }
                }
                charactors = null;
            }
            // New seats start empty. Chairs use the same ellipse formula as InitPlayer, so chair i
            // and seat i's model share a position.
            charactors = new Charactor3DRelation[charactors_size];
            float angle_step = -Mathf.PI * 2 / charactors_size;
            Vector3 origin = new Vector3(0f, 0f, 0f);
            Vector3 center = GetGameObject().transform.TransformPoint(origin);
            go_chairs = new GameObject[charactors_size];
            for (int i = 0; i < charactors_size; i++)
            {
                GameObject prefab = Resources.Load("Scene/Chair") as GameObject;
                GameObject chair = Object.Instantiate<GameObject>(prefab);
                Transform tran = chair.transform;
                tran.parent = GetGameObject().transform;
                tran.localScale = Vector3.one;
                float angle = i * angle_step;
                float x = Mathf.Sin(angle) * width;
                float z = -Mathf.Cos(angle) * deep;
                tran.name = "Chair_" + i;
                tran.localPosition = origin + new Vector3(x, 0f, z);
                tran.LookAt(center);
                go_chairs[i] = chair;
            }
        }

        internal void ShowCrystalBall()
        {
            Show();
            // The crystal scene shows, but the ball and its camera stay off until SetCrytablPlayer
            // picks a seat.
            cam_center.gameObject.SetActive(false);
            go_crystal_scene.SetActive(true);
            cam_crytal_ball.gameObject.SetActive(false);
            go_crytal_ball.SetActive(false);
            root_live.SetActive(false);
            update_user_state = false;
        }

        internal void ShowScene()
        {
            Show();
            cam_center.gameObject.SetActive(true);
            go_crystal_scene.SetActive(false);
            cam_crytal_ball.gameObject.SetActive(false);
            root_live.SetActive(false);
            update_user_state = true;
            // Positions are first refreshed after a 0.1 delay on the shared "delay_timer".
            DataManager.Get<DelayTimer>("delay_timer").Add(DelayUpdateState, 0.1f, new object[0]);
        }

        private void DelayUpdateState(params object[] objs)
        {
            UpdateUIState();
        }

        internal void SetCrytablPlayer(int seat)
        {
            int index = GetIndex(seat);
            // An out-of-range seat hides the ball and its camera and clears the crystal focus.
            go_crytal_ball.SetActive(index >= 0);
            cam_crytal_ball.gameObject.SetActive(index >= 0);
            focus_crytal = index;
        }

        internal void ShowLive(bool p)
        {
            // Toggles only the video mesh; the live root and background are left as they are.
            mesh_live.gameObject.SetActive(p);
        }

        internal void ShowLiveScene()
        {
            Show();
            cam_center.gameObject.SetActive(false);
            go_crystal_scene.SetActive(false);
            cam_crytal_ball.gameObject.SetActive(false);
            root_live.SetActive(true);
            mesh_live_bg.gameObject.SetActive(true);
            // Live mode shows the background first. The video mesh appears only after
            // ShowLive(true).
            mesh_live.gameObject.SetActive(false);
        }

        internal void InitLive(KuPlay kuplay, KuPlay.VideoData video_data)
        {
            kuplay.RegistCallback(OnKuPlaycallback);
            // The video texture is assigned once here from video_data.remote.
            mesh_live.material.mainTexture = video_data.remote;
        }

        private void OnKuPlaycallback(RenderTexture texture)
        {
        }
    }
}
