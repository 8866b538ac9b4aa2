/*
 * Base for lobby network modules, holding a WWWServer that sends requests and a LobbyProcesser
 * that checks protocol replies. Subclasses build request bodies from GetBaseDic, send them through
 * the POST or GET Connect overload, which logs the URL and then hands off to the WWWServer, and
 * decode reply bytes with GetPayload. The POST log masks the user token.
 */
using UnityEngine;
using System.Collections;
using com.brabenor.tool;
using System.Collections.Generic;
using MiniJSON;
using com.brabenor.sp;

namespace com.telsaren.wolf.lobby
{
	//网络模块基类
	public class BaseServer
	{	
		public const string Tag="Base_WWW";
		private WWWServer www_server;
		private LobbyProcesser processer;

		public BaseServer(WWWServer www_server,LobbyProcesser processer){
			this.www_server = www_server;
			this.processer = processer;
		}
		protected LobbyProcesser GetProcesser(){
			return processer;
		}
		protected bool CheckProtocol (IDictionary dic,LobbyProcesser.ErrorLevel show_error = LobbyProcesser.ErrorLevel.Show){
			return GetProcesser().CheckProtocol (dic, show_error);
		}
		public void Dispose(){
			TestTool.Log (Tag, "OnDispose listener");
		}
		/// <summary>
		/// POST方法链接
		/// </summary>
		public void Connect(string url,Dictionary<string,object> payload,WWWServer.OnWWWOver over){
			TestTool.Log (Tag, "Connect URL="+url+"   "+MaskPayload(payload));
			www_server.Connect (url, payload, over);
		}
		/// <summary>
		/// GET方法链接
		/// </summary>
		public void Connect(string url,WWWServer.OnWWWOver over){
			TestTool.Log (Tag, "Connect URL="+url);
			www_server.Connect (url, over);
		}
		/// <summary>
		/// Copies the payload before replacing user_token with "***", so the dictionary actually
		/// sent keeps the real token; a null payload or one without that key is serialized as is.
		/// </summary>
		private static string MaskPayload(Dictionary<string,object> payload){
			if (payload == null || !payload.ContainsKey ("user_token")) {
				return Json.Serialize(payload);
			}
			Dictionary<string,object> masked=new Dictionary<string, object> (payload);
			masked ["user_token"] = "***";
			return Json.Serialize(masked);
		}
		protected Dictionary<string,object>GetBaseDic(){
			Dictionary<string,object>dic=new Dictionary<string, object> ();
			dic.Add ("user_id",DataManager.Get<LoginInfo>("login_data").user_id);
			dic.Add ("user_token",DataManager.Get<LoginInfo>("login_data").user_token);
			return dic;
		}

		//解
		public static IDictionary GetPayload(byte[] data){
			// Null or empty input returns null instead of reaching the parser.
			if (data != null && data.Length > 0) {
				IDictionary t=ProtocolEx.ParsePayload2<IDictionary>(data,0);
				return t;
			}
			return null;
		}
	}
}
