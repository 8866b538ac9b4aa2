/*
 * Runs the lobby store's server traffic: it loads the item lists for three store tabs, sends
 * purchases, and for diamond purchases runs a platform payment and then polls the server for the
 * order's outcome. Each request goes through Connect to a relative URL. Its callback clears the
 * connecting indicator, checks the payload with CheckProtocol, and on success pushes data into the
 * store UI or the player records. A diamond purchase passes in order through OnPayPrepare, then
 * OnPayOver when the platform reports back, then OnOrderResult, then repeated RequestOrderQuery
 * calls paced by Update and PayQuery. The pay_query and pay_prepare fields carry state between
 * these steps, so each later step depends on the earlier ones having set them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.brabenor.platform;
using com.brabenor.tool;
using com.telsaren.wolf.lobbyui;

using com.priroria.relation;

namespace com.telsaren.wolf.lobby
{
	public class ShopServer : BaseServer
	{

		//--------------------------------------------------->
		const string URL_shop_diamond="/payItem/list";

		const string URL_shop_prop="/bag/list";

		const string URL_shop_clothing="";


		//--------------------------------------------------->
		const string URL_shop_diamond_pay="/order/pay";

		const string URL_shop_order_query="/order/query";

		const string URL_shop_order_result="/pay/result";

		const string URL_shop_prop_pay="/bag/buy";

		const string URL_shop_clothing_pay="";

		//--------------------------------------------------->
		public enum PayState
		{
			Start,
			Over,
			Sucess,
			Fail,
			Cancel
		}

		/// <summary>
		/// Paces the polling of one order. StartQuery marks a request as in flight (WaitForResult),
		/// NextLoop arms a new wait (Query), and ShopServer.Update sends the next query once the
		/// wait expires. The first query is sent with curr_loop at 0, and each "pending" reply
		/// either ends the polling or calls NextLoop. With max_loop 15, the 16th pending reply
		/// finds curr_loop at 15 and ends it. That makes at most 16 queries with 15 waits of
		/// Duration 2, about 30 seconds plus network time.
		/// </summary>
		class PayQuery
		{
			public const int max_loop=15;
			public const float Duration=2;

			public string order_id;

			public int curr_loop;

			float clock;

			public State state;
			
			public PayQuery(string id)
			{
				order_id=id;
				state=State.Wait;
			}

			/// <summary>
			/// Counts down by the frame step and reports true once the clock drops below zero. The
			/// clock is only set by NextLoop, which is also the only place the Query state is
			/// entered, and Update is only called in that state.
			/// </summary>
			internal bool Update (float step) {
				clock -= step;
				if(clock <0) return true;
				return false;
			}

			public void StartQuery()
			{
				state=State.WaitForResult;
			}

			internal void NextLoop () 
			{
				state=State.Query;
				clock=Duration;
				curr_loop ++;
			}


			public bool IsEnd()
			{
				return curr_loop>=max_loop;
			}
			
			public enum State
			{
				Wait,
				Query,
				End,
				WaitForResult,
			}
		}

		/// <summary>
		/// Holds a value only while a diamond payment is in progress. It is created in OnPayPrepare
		/// and cleared on success, failure, cancel or when the query limit runs out.
		/// </summary>
		PayQuery pay_query;

		/// <summary>
		/// Set from item.flag on every store Pay event. When it is true, a successful clothing or
		/// diamond purchase reloads that tab's list.
		/// </summary>
		bool last_pay_flag;

		public ShopServer (WWWServer www_server, LobbyProcesser processer) : base(www_server,processer) {

			DataManager.Get<EventManager<SceneEvent>>("event_scene").RegistEvent(SceneEvent.Pay,new EventManager<SceneEvent>.OnEvent(OnPayOver));

			GetProcesser().GetUI().GetStore().SetEventDelegate<StoreRelation.Event>(OnStore);
		}
		//-----------------------------------------------------------------

		
		internal void Update (float step) {

			// Counting down happens only in Query. StartQuery switches to WaitForResult before the
			// request goes out, so no second query starts while one is in flight.
			if(pay_query!=null && pay_query.state == PayQuery.State.Query)
				if(pay_query.Update(step)){
					
					pay_query.StartQuery();

					RequestOrderQuery(pay_query.order_id);

				}
		}

		
		void OnStore (StoreRelation.Event evt, params object[] objs) {
			switch(evt){
			case StoreRelation.Event.Pay:
				// objs[0] must be the StoreItem. An optional objs[1] carries the count as an int,
				// and the count defaults to 1 when it is absent.
				StoreItem item=(StoreItem)objs[0];
				int number=1;
				last_pay_flag=item.flag==1;
				if(objs.Length>1) number=(int)objs[1];
				RequesStrorePay(item,number);
				break;
			case StoreRelation.Event.Repair:
				break;
			}

		}


		/// <summary>
		/// Holds the platform Prepare result of the latest diamond purchase. RequesPayResult and
		/// RequestOrderQuery read pay_type from it, so they depend on this purchase having gone
		/// through the Diamond branch first.
		/// </summary>
		IDictionary pay_prepare;

		internal void RequesStrorePay(StoreItem item,int number)
		{
			DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting,true);

			Dictionary<string,object> data=GetBaseDic();
			
			data.Add("item_id",item.item_id);

			// A Diamond purchase only asks the server to create an order, and payment happens
			// later in OnPayPrepare. Prop sends type and count, while Clothing sends only the base
			// fields and item_id.
			switch(item.store_type)
			{
				case StoreInfo.StoreType.Diamond:
					
					LoginInfo login_info=DataManager.Get<LoginInfo>("login_data");

					// Logs the price and the price in hundredths rounded half up: 6 becomes 600,
					// and 0.995 becomes floor(99.5+0.5) = 100. Prepare still receives the raw
					// price.
					Debug.Log("Prepare Price:"+item.price+"   "+Mathf.FloorToInt(item.price*100+0.5f));

					pay_prepare=DataManager.Get<PlatformProcess>("platform").Prepare(login_info.user_id,item.item_id,item.name,item.name,item.price,0);

					if(Application.isEditor) data.Add("pay_type","Test");
					else data.Add("pay_type",JSONOutput.Get<string>(pay_prepare,OutputKey.pay_type));

					Connect(URL_shop_diamond_pay,data,OnPayPrepare);

					break;
				case StoreInfo.StoreType.Prop:

					data.Add("type",item.item_type);
					data.Add("count",number);
					Connect(URL_shop_prop_pay,data,OnBuyPropResult);
					break;
				case StoreInfo.StoreType.Clothing:
					Connect (URL_shop_clothing_pay, data, OnBuyClothingResult);
					break;
			}



			
		}

		internal void RequestStoreDiamond()
		{
			DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting,true);
			
			Dictionary<string,object> data=GetBaseDic();
			
			Connect(URL_shop_diamond,data,OnStoreDiamondList);
			
			
		}
		
		void OnStoreDiamondList (WWWServer.Result result, byte[] data)
		{
			DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting,false);
			IDictionary protocol=GetPayload(data);
			
			if(CheckProtocol(protocol,LobbyProcesser.ErrorLevel.Show))
			{
				GetProcesser().GetUI().GetStore().UpdateStoreData(protocol,StoreInfo.StoreType.Diamond);
			}
			
		}

		internal void RequestStoreProp()
		{
			DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting,true);
			
			Dictionary<string,object> data=GetBaseDic();
			
			Connect(URL_shop_prop,data,OnStorePropList);


		}
		
		void OnStorePropList (WWWServer.Result result, byte[] data)
		{
			DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting,false);
			IDictionary protocol=GetPayload(data);
			
			if(CheckProtocol(protocol,LobbyProcesser.ErrorLevel.Show))
			{
				GetProcesser().GetUI().GetStore().UpdateStoreData(protocol,StoreInfo.StoreType.Prop);
			}

		}

		internal void RequestStoreClothing()
		{
			DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting,true);
			
			Dictionary<string,object> data=GetBaseDic();

			Connect (URL_shop_clothing, data, OnStoreClothingList);
		}

		void OnStoreClothingList (WWWServer.Result result, byte[] data)
		{
			DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting,false);
			IDictionary protocol=GetPayload(data);
			
			if(CheckProtocol(protocol,LobbyProcesser.ErrorLevel.Show))
			{
				GetProcesser().GetUI().GetStore().UpdateStoreData(protocol,StoreInfo.StoreType.Clothing);
			}
		}

		//-------------------------------------------------------------------------





		void OnPayPrepare (WWWServer.Result result, byte[] data) {

			DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting,false);

			IDictionary protocol=GetPayload(data);
			
			if(CheckProtocol(protocol,LobbyProcesser.ErrorLevel.Show))
			{
				string id=CollectionTool.GetValue<string>(protocol,"order_id");
				
				// When there is no order id, no pay_query is created and the platform payment
				// never starts.
				if(string.IsNullOrEmpty(id)){
					
					MessageTool.Hint("订单数据异常，请联系客服");
					return;
				}

				pay_query=new PayQuery(id);

				string order_params=CollectionTool.GetValue<string>(protocol,"order_params");


				//--------------------
				DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Pay_State,PayState.Start);
				PlatformProcess pp=DataManager.Get<PlatformProcess>("platform");

				// The indicator was cleared above. It is turned back on during the platform
				// payment only on platforms that declare this feature.
				if(pp.HasFlag(PlatformFeature.ShowWaitingWhenPayBegin))
				{
					DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting,true);
				}
				
				pp.Pay(id,order_params);

				//--------------------

			}else {
				
				MessageTool.Hint("请求订单失败");
			}

		}




		/// <summary>
		/// Platform callback for a finished payment. objs[0] must be a dictionary holding a
		/// ResultPay under "res", and pay_query must already exist from OnPayPrepare. On success
		/// the indicator stays on through the query chain. Any other code is reported as Cancel and
		/// ends the payment.
		/// </summary>
		void OnPayOver(object[] objs)
		{
			//直接开始查询支付结果


			//发送支付结果

			//从服务器获取支付结果信息


			IDictionary param=(IDictionary)objs[0];
			ResultPay res=(ResultPay)param["res"];

			// The outcome is posted for both success and failure, and OnOrderResult then decides
			// whether to start polling.
			RequesPayResult(pay_query.order_id,res);

			if(res.code==Result.Code.RES_CODE_NO_ERROR)
			{
				DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting,true);
				
			}else{
				//改成取消 可以换支付方式
				DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Pay_State,PayState.Cancel);

				pay_query=null;
				DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting,false);
			 }
			
		}


		void RequesPayResult(string order_id,ResultPay res)
		{

			Dictionary<string,object> data=GetBaseDic();

			data.Add("order_id",order_id);

			// order_result is true only for the no-error code, and the platform receipt goes in
			// pay_param.
			data.Add("order_result",res.code==Result.Code.RES_CODE_NO_ERROR);
			
			data.Add("pay_type",JSONOutput.Get<string>(pay_prepare,OutputKey.pay_type));
		
			data.Add("pay_param",res.receipt);
			
			Connect(URL_shop_order_result,data,OnOrderResult);


		}

		
		void OnOrderResult (WWWServer.Result result, byte[] data) {
			
			IDictionary protocol=GetPayload(data);
			
			// A payment that did not go through has already dropped pay_query; nothing is queried.
			if(CheckProtocol(protocol,LobbyProcesser.ErrorLevel.Show) && pay_query!=null)
			{
				// The first status query is sent at once, with no wait.
				pay_query.StartQuery();
				RequestOrderQuery(pay_query.order_id);

			}else{
				DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting,false);

			}
			
		}



		/// <summary>
		/// The server returns the id of the bag entry. An existing entry gets the purchased count
		/// added. Otherwise a new entry is built from the store's last purchased item. Both the
		/// count and the item come from the store UI's record of the last purchase.
		/// </summary>
		void OnBuyPropResult (WWWServer.Result result, byte[] data) {

			DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting,false);
			
			IDictionary protocol=GetPayload(data);
			if(CheckProtocol(protocol,LobbyProcesser.ErrorLevel.Show))
			{
				//购买成功
				
				string id=protocol["id"] as string;
				
				MessageTool.Hint("购买成功");
				BackpackInfo backpack_info=DataManager.Get<BackpackInfo>("backpack_info");
				Backpack prop=DataManager.Get<Backpack>("backpack");
			

				
				StoreItem last_item=GetProcesser().GetUI().GetStore().GetLastPayItem();

				//--------物品

				BagItem item=prop.GetItem(id);

				int number=GetProcesser().GetUI().GetStore().GetLastPayNum();

				if(item!=null)
				{
					item.number+=number;
				}else if(last_item!=null){

					// Caret-joined record of item_id, category, a 0, the count, two "null" fields,
					// and the server id, in that order.
					item=new BagItem(string.Format("{0}^{1}^0^{2}^null^null^{3}",last_item.item_id,last_item.category,number,id));
					prop.UpdateItem(item);
				}




				//---------道具信息
				ItemInfo info=backpack_info.GetItem(item.item_id);
				
				// The total counts every bag entry of this category and item, not just the one
				// updated above.
				int total=prop.GetItemTotalNumber(item.category,item.item_id);

				GetProcesser().GetUI().GetStore().UpdatePropHaveNum(item.item_id,total);	



				//-------------

				WolfPlayerDetail detail=DataManager.Get<WolfPlayerDetail>("detail_player");

				// Deducts the diamond balance locally using the unit price from backpack_info, and
				// the result never goes below zero. For example, 100 diamonds minus a price of 30
				// times 2 leaves 40. A price of 60 times 2 gives -20, which is clamped to 0.
				detail.diamond=detail.diamond-(info.price*number);

				if(detail.diamond <0) detail.diamond=0;

				GetProcesser().GetUI().UpdateDiamond(detail.diamond);
				GetProcesser().GetUI().GetStore().UpdateDiamond(detail.diamond);
				
				
			}
		}

		void OnBuyClothingResult (WWWServer.Result result, byte[] data) {
			DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting,false);

			IDictionary protocol=GetPayload(data);
			if(CheckProtocol(protocol,LobbyProcesser.ErrorLevel.Show))
			{
				MessageTool.Hint("购买成功");
				// Reloads the clothing list, which raises and clears the indicator again.
				if(last_pay_flag)
				{
					RequestStoreClothing();
					

				
				}
			}
		}
		//-------------------------------------------------------------------------


		internal void RequestOrderQuery(string order_id)
		{
			
			DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting,true);
			
			Dictionary<string,object> data=GetBaseDic();
			
			data.Add("order_id",order_id);
			
			data.Add("pay_type",JSONOutput.Get<string>(pay_prepare,OutputKey.pay_type));

			Connect(URL_shop_order_query,data,OnOrderQueryResult);
			
			
			
		}
		

		/// <summary>
		/// A status of 1 means the order is still pending, so the code either polls again or gives
		/// up. A status of 0 means the order completed, and the balance is taken from the reply.
		/// </summary>
		void OnOrderQueryResult  (WWWServer.Result result, byte[] data) {
			
			IDictionary protocol=GetPayload(data);

			
			if(CheckProtocol(protocol,LobbyProcesser.ErrorLevel.Show))
			{
				int stage=(int)protocol["status"];
				switch(stage){
					case 1:

						if(pay_query.IsEnd())
						{
							MessageTool.Hint("未查询到充值结果，请联系客服");
							pay_query=null;
						

							DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting,false);
							DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Pay_State,PayState.Fail);

						}else {
							
							pay_query.NextLoop();
						}

						break;
					
					case 0:
                        // The balance is "rmb" minus the stored "diamond_use". For example, 500
                        // minus 120 sets 380 on the player detail and both UI displays.
                        int diamond = (int)protocol["rmb"] - DataManager.Get<int>("diamond_use");
						DataManager.Get<WolfPlayerDetail>("detail_player").diamond=diamond;
						
						GetProcesser().GetUI().UpdateDiamond(diamond);
						GetProcesser().GetUI().GetStore().UpdateDiamond(diamond);
				
						MessageTool.Hint("购买成功");

						if(last_pay_flag)
						{
							// Reloading the diamond list raises the indicator again, and its own
							// callback clears it.
							RequestStoreDiamond();
							
						}
						DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting,false);

						pay_query=null;

						DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Pay_State,PayState.Sucess);

						break;
				}
				
				
			}else {
				// A failed protocol check on any query ends the payment as Fail.
				DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Pay_State,PayState.Fail);


				DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting,false);

				pay_query=null;


			}
			
		}

		


	}
}
