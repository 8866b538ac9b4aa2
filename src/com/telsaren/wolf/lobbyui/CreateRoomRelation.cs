/*
 * Drives a lobby dialog for creating a match room. On show it loads the room configuration,
 * selects the last option and fills a grid with one pooled item per character entry of that
 * option. The add and minus buttons step through the options and rebuild the grid, and the
 * selection marker moves under the mode object that matches the option's model. The create button
 * hides the dialog and raises Event.Create with the people count of the shown option. The two
 * close buttons only hide it. ShowCreateRoom must run before add or minus, because room_config is
 * assigned only there.
 */
using UnityEngine;
using UnityEngine.UI;
using com.priroria.relation;
using com.brabenor.ui;
using com.brabenor.tool;
using modular.config;

namespace com.telsaren.wolf.lobbyui
{
    /// <summary>
    /// 对战创建房间
    /// </summary>
    public class CreateRoomRelation : RelationView
    {
        /// <summary>
        /// Events raised through CallEvent. OnCreateGame raises Create with curr_people_num as its
        /// argument.
        /// </summary>
        public enum Event
        {
            /// <summary>
            /// 创建
            /// </summary>
            Create,

            /// <summary>
            /// 关闭
            /// </summary>
            Close,
        }
        
        /// <summary>
        /// 创建房间的角色项
        /// </summary>
        public class CreateRoomCharacterRelation : RelationView
        {
            /// <summary>
            /// 角色头像
            /// </summary>
            UISprite character_icon;
            /// <summary>
            /// 角色数
            /// </summary>
            UILabel label_num;
            /// <summary>
            /// 角色不可用标记
            /// </summary>
            UISprite sprite;
            /// <summary>
            /// Link slots 0, 1 and 2 must hold the portrait sprite, the count label and the
            /// unavailable marker, in that order.
            /// </summary>
            public CreateRoomCharacterRelation(RelationLink link) : base(link)
            {
                character_icon = link.GetLinkComponent<UISprite>(0);
                label_num = link.GetLinkComponent<UILabel>(1);
                sprite = link.GetLinkComponent<UISprite>(2);
            }

            /// <summary>
            /// The count label shows only when num exceeds 1, and the marker shows only when use is
            /// false. For example, num 3 with use false shows "3" and the marker, while num 1 with
            /// use true shows only the portrait.
            /// </summary>
            public void UpdateData(CreateRoomCharacterData data)
            {
                AtlasDictionary.SetSprite(character_icon, WolfResTool.GetSpriteIdentify(data.role));
                UITool.SetText(label_num, data.num.ToString());

                label_num.gameObject.SetActive(data.num > 1);
                sprite.gameObject.SetActive(!data.use);
            }
        }
        /// <summary>
        /// 滚动视图
        /// </summary>
        UIScrollView scroll_view;
        UIGrid grid;
        /// <summary>
        /// 角色预制体
        /// </summary>
        GameObject prefab_character;
        /// <summary>
        /// 开始游戏按钮
        /// </summary>
        GameObject btn_create;
        /// <summary>
        /// 按钮  退出
        /// </summary>
        GameObject btn_cancel;
        /// <summary>
        /// 按钮  取消
        /// </summary>
        GameObject btn_back;
        /// <summary>
        /// 屠边模式
        /// </summary>
        GameObject model_tubian;
        /// <summary>
        /// 屠城模式
        /// </summary>
        GameObject model_tucheng;
        /// <summary>
        /// 加人
        /// </summary>
        GameObject btn_add;
        /// <summary>
        /// 减人
        /// </summary>
        GameObject btn_minus;
        /// <summary>
        /// 选中
        /// </summary>
        Transform select;
        /// <summary>
        /// 玩家人数
        /// </summary>
        UILabel label_num;
        Transform root_unused;
        CreateRoomConfig room_config;
        /// <summary>
        /// 屠城模式的初始位置
        /// </summary>
        Vector3 tucheng_init_position;
        /// <summary>
        /// Index into room_config's options. OnAdd and OnMinus keep it between 0 and
        /// RoomDataLength() - 1.
        /// </summary>
        int curr_index;         
        /// <summary>
        /// Value sent with Event.Create. It is reset to the default on show and then replaced by
        /// the shown option's people_num.
        /// </summary>
        int curr_people_num;
        ObjectPoolExtend<CreateRoomCharacterRelation> pool;
        /// <summary>
        /// Slots 0 to 12 of the link must match the field order below, or the casts and lookups get
        /// the wrong objects.
        /// </summary>
        public CreateRoomRelation(RelationLink list) : base(list)
        {
            scroll_view = list.GetLinkComponent<UIScrollView>(0);
            grid = list.GetLinkComponent<UIGrid>(1);
            prefab_character = list.GetLinkObject(2);
            btn_create = list.GetLinkObject(3);
            btn_cancel = list.GetLinkObject(4);
            btn_back = list.GetLinkObject(5);
            model_tubian = list.GetLinkObject(6);
            model_tucheng = list.GetLinkObject(7);
            btn_add = list.GetLinkObject(8);
            btn_minus = list.GetLinkObject(9);
            select = list.GetLinkComponent<Transform>(10);
            label_num = list.GetLinkComponent<UILabel>(11);
            root_unused = list.GetLinkComponent<Transform>(12);
            
            UITool.RegistClickFun(btn_create, OnCreateGame);
            UITool.RegistClickFun(btn_cancel, OnCloseClick);
            UITool.RegistClickFun(btn_back, OnCloseClick);
            UITool.RegistClickFun(btn_add, OnAdd);
            UITool.RegistClickFun(btn_minus, OnMinus);
            
            // Items are built by OnCreateItem, and pool lifecycle calls go to PoolState, which
            // parks deactivated items under root_unused.
            pool = new ObjectPoolExtend<CreateRoomCharacterRelation>(6, 10, root_unused, prefab_character, OnCreateItem, PoolState, 0);
            // Saved so SetGameObjectActive can restore it after a single-option layout has moved
            // this marker onto the tubian position.
            tucheng_init_position = model_tucheng.transform.localPosition;
            // Keeps recycled items parked under this root out of view.
            root_unused.gameObject.SetActive(false);
        }

        private CreateRoomCharacterRelation OnCreateItem(int tag, params object[] objs)
        {
            // The cast assumes the pool passes the new GameObject as the first argument, and that
            // it carries a RelationLink.
            GameObject go = (GameObject)objs[0];
            RelationLink link = go.GetComponent<RelationLink>();
            CreateRoomCharacterRelation create_room_character_relation = new CreateRoomCharacterRelation(link);
            return create_room_character_relation;
        }

        private void PoolState(PoolFunctionType type, int tag, params object[] objs)
        {
            // Active needs no work here because UpdateCreateRoom reparents spawned items itself
            // with grid.AddChild.
            CreateRoomCharacterRelation item = (CreateRoomCharacterRelation)objs[0];
            if (item != null && item.GetGameObject() != null)
            {
                switch (type)
                {
                    case PoolFunctionType.Active:
                        break;
                    case PoolFunctionType.Deactive:
                        item.GetGameObject().transform.parent = root_unused;
                        break;
                    case PoolFunctionType.Destroy:
                        GameObject.Destroy(item.GetGameObject());
                        break;
                }
            }
        }

        /// <summary>
        /// 人数减少
        /// </summary>
        /// <param name="go"></param>
        private void OnMinus(GameObject go)
        {
            // At the first option the click does nothing.
            if(curr_index > 0)
            {
                curr_index--;
                UpdateCreateRoom();
            }
        }

        /// <summary>
        /// 玩家人数改变
        /// </summary>
        /// <param name="go"></param>
        private void OnAdd(GameObject go)
        {
            // For example, with 3 options the index runs 0 to 2. Since ShowCreateRoom starts at
            // the last index, add does nothing until minus has been pressed.
            if (curr_index < room_config.RoomDataLength() - 1)
            {
                curr_index++;
                UpdateCreateRoom();
            }
        }

        /// <summary>
        /// 关闭界面
        /// </summary>
        /// <param name="go"></param>
        private void OnCloseClick(GameObject go)
        {
            Hide();
        }

        /// <summary>
        /// Hides before raising the event, so listeners see the dialog already closed.
        /// </summary>
        private void OnCreateGame(GameObject go)
        {
            Hide();
            CallEvent<Event>(Event.Create, curr_people_num);
        }

        /// <summary>
        /// Called after the grid contents change, so the scroll view and grid layout start from a
        /// clean position.
        /// </summary>
        private void Reset()
        {
            scroll_view.ResetPosition();
            grid.Reposition();
        }

        public void ShowCreateRoom()
        {
            Show();
            // The default is set before the config is read. If there are no options, the default
            // is what Event.Create sends.
            curr_people_num = CreateRoomConfig.default_people;
            room_config = DataManager.Get<CreateRoomConfig>("room_config");
            int room_data_length = room_config.RoomDataLength();
            // With zero options, curr_index keeps its old value and the grid is not rebuilt.
            if (room_data_length > 0)
            {
                curr_index = room_data_length - 1;
                UpdateCreateRoom();
            }
            SetGameObjectActive(room_data_length);
            Reset();
        }

        private void UpdateCreateRoom()
        {
            // Recycling first ensures the grid holds only the current option's entries.
            pool.RecycleAll();
            CreateRoomData data = room_config.GetRoomIndexData(curr_index);
            if(data != null)
            {
                if(data.datas != null && data.datas.Length > 0)
                {
                    int count = data.datas.Length;
                    for (int i = 0; i < count; i++)
                    {
                        CreateRoomCharacterRelation item = pool.Spawn();
                        item.UpdateData(data.datas[i]);
                        // The second argument is true only for the last item, so the grid receives
                        // that flag once per rebuild.
                        grid.AddChild(item.GetGameObject().transform, i == count - 1);
                    }
                    // The marker is only moved when the option has character entries.
                    if(data.model == CreateRoomConfig.Model.TuBian)
                    {
                        select.transform.parent = model_tubian.transform;
                    }
                    else
                    {
                        select.transform.parent = model_tucheng.transform;
                    }
                }
                // Set even when the option has no character entries.
                curr_people_num = data.people_num;
            }
        }

        /// <summary>
        /// 设置是否可点击状态
        /// </summary>
        /// <param name="count">可用选项数量</param>
        private void SetGameObjectActive(int count)
        {
            // With one option, only the marker for its model is shown. A lone tucheng marker is
            // moved onto the tubian position so it sits in the same place. With zero options the
            // stepping buttons hide, and the mode objects keep their previous state.
            if(count < 2)//可用选项不足两个
            {
                btn_add.gameObject.SetActive(false);
                btn_minus.gameObject.SetActive(false);
                
                if (count == 1)
                {
                    CreateRoomData data = room_config.GetRoomIndexData(0);
                    select.gameObject.SetActive(true);
                    if (data.model == CreateRoomConfig.Model.TuBian)
                    {
                        model_tubian.SetActive(true);
                        model_tucheng.SetActive(false);
                    }
                    else
                    {
                        model_tubian.SetActive(false);
                        model_tucheng.SetActive(true);
                        model_tucheng.transform.localPosition = model_tubian.transform.localPosition;
                    }
                }
                
            }
            else
            {
                // Restores the position in case an earlier single-option show moved this marker.
                model_tucheng.transform.localPosition = tucheng_init_position;
                btn_add.gameObject.SetActive(true);
                btn_minus.gameObject.SetActive(true);
                model_tubian.SetActive(true);
                model_tucheng.SetActive(true);
            }
        }
    }
}
