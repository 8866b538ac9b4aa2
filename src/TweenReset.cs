/*
 * Restarts every UITweener on this object and its children from the beginning each time it is
 * enabled, and lets End fire one stored callback.
 */
using UnityEngine;

public class TweenReset : MonoBehaviour {

	public delegate void EndCallBack();

	EndCallBack callback = null;

	public void SetCallBack(EndCallBack callback)
	{
		this.callback = callback;
	}

	public void End()
	{
		if(callback != null)
		{
			callback();
		}
	}

	void OnEnable()
	{
		UITweener[] tween = gameObject.GetComponentsInChildren<UITweener>();
		foreach(UITweener t in tween)
		{
			t.ResetToBeginning();
			t.PlayForward();
		}
	}
}
