/*
 * Cycles through a list of strings, sending one through the shared event channel as a Roll event
 * whenever a countdown expires, then wrapping back to the first.
 */
using UnityEngine;
using com.brabenor.tool;

public class RollSpeaker
{
	#region FIELD
	
	const float Duration = 5;
	
	string[] text;
	float clock;
	int index;

    #endregion
	
	#region IMPLEMENTAION
	
	public void SetText(string[] text)
	{
        index = 0;
		this.text = text;
	}
	
	public void Update(float step)
	{
		if (text != null)
		{
			// The clock starts at zero, so the first Update after SetText sends a line at once.
			// Longer lines add up to two seconds: a 5-character line gives Lerp(0, 2, 0.5) = 1, so
			// the next wait is 6 seconds. Any line of 10 or more characters waits 7.
			clock -= step;
            if (clock < 0)
            {
                var pre = text[index++];
                clock = Duration + Mathf.Lerp(0, 2, pre.Length / 10f);
                DataManager.Get<EventManager<ShareEvent>>("event_share").CallEvent(ShareEvent.Roll, pre);

                if (index >= text.Length)
                {
                    index = 0;
                }
            }
		}
	}
	
	
	#endregion
}
