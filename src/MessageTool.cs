/*
 * Static helpers that show message boxes, select boxes, hints and scrolling text. They do this by
 * raising ShareEvent events on the shared "event_share" event manager.
 */
using UnityEngine;
using com.brabenor.ui;
using com.brabenor.tool;

public static class MessageTool
{
	public const string Tag = "MessageTool";
	// A pick of INVALID means no seat picked yet; INVALID_CANCEL means the pick was waived.
	public const int INVALID = -1;
	public const int INVALID_CANCEL = -2;
	/// <summary>
	/// Before showing the box, it raises Connecting with false. With no callback, it uses OnClose,
	/// so pressing the button destroys the box.
	/// </summary>
	public static void MessageBox(string text,MessageBoxRelation.Callback callback=null,bool close = true)
	{
		TestTool.Log(Tag, "MessageBox:"+text);
		DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting ,false);
		DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.MessageBox ,text,callback==null?new MessageBoxRelation.Callback(OnClose):callback, close);
	}

	/// <summary>
	/// Same steps as MessageBox, but the caller must supply the callback that receives the yes or
	/// no choice.
	/// </summary>
	public static void SelectBox(string text,SelectMessageBoxRelation.Callback callback, bool close = true)
	{
		DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Connecting ,false);
		DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.SelectBox ,text,callback,close);
	}

	private static void OnClose (MessageBoxRelation box, object[] objs)
	{
		box.Destroy();
	}

	public static void Hint(string text)
	{
		TestTool.Log(Tag, "Hint:"+text);
		DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Hint ,text);
	}
	/// <summary>
	/// Raises the Roll event with the text.
	/// </summary>
	public static void RoolScreen(string text)
	{
		DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Roll ,text);
	}
}
