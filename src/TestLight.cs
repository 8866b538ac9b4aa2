/*
 * While DebugMode.IsEnable() is true, draws one GUI row per serialized light. Each row shows the
 * light's intensity and has + and - buttons that step it by 0.1. A final row turns the player
 * transform by 5 degrees about world X.
 */
using UnityEngine;

public class TestLight : MonoBehaviour {

	[SerializeField]
	Light[] lights;

	[SerializeField]
	Transform trans_player;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnGUI()
	{
		if (!DebugMode.IsEnable())
			return;
		if (lights == null || lights.Length == 0)
			return;

		int disy = 50;
		int disx = 300;
		for (int i = 0; i < lights.Length; i++)
		{
			// Rows are 50 px apart at y = 50*i, and the columns start at x 0, 100 and 200 because
			// disx is 300. The label button does nothing when clicked.
			if (GUI.Button(new Rect(disx - 300, disy * i, 100, 50), "Light " + i + ":" + lights[i].intensity.ToString("f2")))
			{
			}
			if (GUI.Button(new Rect(disx - 200, disy * i, 100, 50), "+"))
			{
				lights[i].intensity += 0.1f;
			}
			if (GUI.Button(new Rect(disx - 100, disy * i, 100, 50), "-"))
			{
				lights[i].intensity -= 0.1f;
			}
		}

		if(GUI.Button(new Rect(disx - 300, disy * lights.Length, 100, 50), "Player :" + trans_player.localEulerAngles.x.ToString("f0")))
		{
		}
		if(GUI.Button(new Rect(disx - 200, disy * lights.Length, 100, 50), "+"))
		{
			trans_player.Rotate(5, 0, 0, Space.World);
		}
		if(GUI.Button(new Rect(disx - 100, disy * lights.Length, 100, 50), "-"))
		{
			trans_player.Rotate(-5, 0, 0, Space.World);
		}
	}
}
