/*
 * A one-button message box that takes its panel, label, buttons and optional animation from link
 * slots 0 to 4. ShowMessage must run before any click, because it stores the callback, manager and
 * close flag. Clicks are ignored while the animation plays. Otherwise the callback runs and, if
 * close is set, the box destroys itself and leaves its BoxUIRelation.
 */
using UnityEngine;
using com.priroria.relation;
namespace com.brabenor.ui
{
	public class MessageBoxRelation : RelationView, BoxUIRelation.IBox
	{
		[SerializeField]
		private UIPanel panel;
		[SerializeField]
		private UILabel label_message;
		[SerializeField]
		private GameObject btn_click;
		[SerializeField]
		private GameObject btn_close;
		[SerializeField]
		UIPlayAnimationController anim_ctl;
		private Callback callback;
		private BoxUIRelation manager;
		private bool close;
		public MessageBoxRelation (RelationLink link) : base (link)
		{
			this.panel = link.GetLinkComponent<UIPanel>(0);
			this.label_message = link.GetLinkComponent<UILabel>(1);
			this.btn_click = link.GetLinkObject (2);
			this.btn_close = link.GetLinkObject (3);
			this.anim_ctl = link.GetLinkComponent<UIPlayAnimationController> (4);
			UITool.RegistClickFun (btn_click,OnClick);
			if (btn_close!= null)
			{
				UITool.RegistClickFun (btn_close,OnClose);
			}
		}
		/// <summary>
		/// The optional close button behaves exactly like the main button.
		/// </summary>
		private void OnClose(GameObject go)
		{
			if(anim_ctl==null || !anim_ctl.Playing())
			{
				callback.Call (this);
				if (close) {
					Destroy();
				}
			}
		}
	
		private void OnClick(GameObject go)
		{
			if(anim_ctl==null || !anim_ctl.Playing())
			{
				callback.Call (this);
				if (close) {
					Destroy();
				}
			}
		}
	
		internal void ShowMessage (string text, Callback callback, int depth, BoxUIRelation manager, bool close)
		{
			this.close = close;
			this.manager = manager;
			UITool.SetText (label_message,text.Format());
			this.callback = callback;
			panel.depth = depth;
			if (anim_ctl != null) {
				anim_ctl.Play(true,false);
			}
		}
	
		/// <summary>
		/// Removes the GameObject when it still exists and always unregisters the box from the
		/// manager given to ShowMessage.
		/// </summary>
		public void Destroy()
		{
			GameObject go = GetGameObject ();
			if (go != null)
			{
				GameObject.Destroy(go);
			}
			manager.Remove (this);
		}
		public class Callback
		{
			public delegate void Fun(MessageBoxRelation box,object[] objs);
			private Fun fun;
			private object[] ps;
			/// <summary>
			/// Any extra arguments are kept and passed back to fun unchanged on every Call.
			/// </summary>
			public Callback(Fun fun,params object[] objs)
			{
				this.fun = fun;
				this.ps = objs;
			}
		
			internal void Call (MessageBoxRelation box)
			{
				if(fun != null)
				{
					fun (box, ps);
				}
			}
		
		}
	}
}
