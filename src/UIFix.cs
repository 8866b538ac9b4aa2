/*
 * Keeps the object across scene loads unless destory_onload is set, and on Start scales it so a
 * layout built for the standard width and height makes up for the screen's different aspect ratio.
 */
using UnityEngine;

public class UIFix : MonoBehaviour {

	[SerializeField]
	private int stander_width;

	[SerializeField]
	private int stander_height;

	[SerializeField]
	private bool destory_onload = false;

	[SerializeField]
	private bool fix = true;
	// Use this for initialization
	void Start () {
        if (!destory_onload)
        {
            DontDestroyOnLoad(gameObject);
        }
        
		if(fix)
		{
			float standard_ratio = (float)stander_width/(float)stander_height;
			float current_ratio = (float)Screen.width/(float)Screen.height;
			
			// Example: 16:9 standard (1.778) on a 4:3 screen (1.333) gives 1.333, so Y grows by
			// 1.333; on a wider screen the result is below 1 and X grows instead.
			float sacle_srp = standard_ratio/current_ratio;
			
			if(sacle_srp > 1)
			{
				gameObject.transform.localScale = new Vector3(1, sacle_srp, 1);
			}
			else
			{
				gameObject.transform.localScale = new Vector3(1/sacle_srp, 1, 1);
			}
		}
	}
	
	
	// Update is called once per frame
	void Update () {
	
	}
}
