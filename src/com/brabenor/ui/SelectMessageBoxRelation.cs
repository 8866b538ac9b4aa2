/*
 * A two-choice box with ok, cancel and optional close buttons in link slots 2 to 4 and a required
 * animation controller in slot 5. Ok reports true to the callback, and cancel or close report
 * false. Only close destroys the box by itself when close is set; ok and cancel leave it open for
 * the callback to handle. Every click is ignored while the animation plays.
 */
using UnityEngine;
using com.priroria.relation;
using com.brabenor.tool;
namespace com.brabenor.ui
{
	public class SelectMessageBoxRelation : RelationView, BoxUIRelation.IBox
	{
		[SerializeField]
		private UIPanel panel;
		[SerializeField]
		private UILabel label_message;
		[SerializeField]
		private GameObject btn_ok;
		[SerializeField]
		private GameObject btn_cancel;
		[SerializeField]
		private GameObject btn_close;
		[SerializeField]
		private UIPlayAnimationController anim_ctl;
		private BoxUIRelation manager;
		private Callback callback;
		private bool close;
		public SelectMessageBoxRelation (RelationLink link) : base (link)
		{
			this.panel = link.GetLinkComponent<UIPanel>(0);
			this.label_message = link.GetLinkComponent<UILabel>(1);
			this.btn_ok = link.GetLinkObject (2);
			this.btn_cancel = link.GetLinkObject (3);
			this.btn_close = link.GetLinkObject (4);
			this.anim_ctl = link.GetLinkComponent<UIPlayAnimationController> (5);
			UITool.RegistClickFun (btn_ok, OnOkClick);
			UITool.RegistClickFun (btn_cancel, OnCanelClick);
			if (btn_close != null) {
				UITool.RegistClickFun (btn_close, OnClose);
			}
		}

		private void OnCanelClick (GameObject go)
		{
			if(!anim_ctl.Playing())
			{
				callback.Call (this, false);
			}
		}
	
		private void OnClose(GameObject go)
		{
			if(!anim_ctl.Playing())
			{
				callback.Call (this, false);
				if (close) {
					Destroy ();
				}
			}
		}
	
		private void OnOkClick (GameObject go)
		{
			if(!anim_ctl.Playing())
			{
				callback.Call (this, true);
			}
		}
	
		internal void ShowMessage (string text, Callback callback, int depth, BoxUIRelation manager, bool close)
		{
			this.manager = manager;
			// string.Format with no arguments throws on unescaped braces in the text.
			UITool.SetText (label_message, string.Format(text) );
			this.callback = callback;
			panel.depth = depth;
			anim_ctl.Play (true,false);
			this.close = close;
		}
	
		public void Destroy ()
		{
			GameObject go = GetGameObject ();
			if (go != null) {
				GameObject.Destroy (go);
			}
			manager.Remove (this);
		}
	
		public class Callback{

			public delegate void Fun(SelectMessageBoxRelation box,bool b,object[] objs);
			private Fun fun;
			private object[]  ps;
			/// <summary>
			/// Any extra arguments are kept and passed back to fun on every Call, after the box and
			/// the choice.
			/// </summary>
			public Callback(Fun fun, params object[] objs){
				this.fun = fun;
				this.ps = objs;
			}
		
			internal void Call (SelectMessageBoxRelation box, bool b)
			{
				if(fun!=null)
				{
					fun(box,b,ps);
				}
			}
		
		}
	}
}
