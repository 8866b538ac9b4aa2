using UnityEngine;

public class TimeDisappear : MonoBehaviour {

	float clock = 0;
	[SerializeField]
	float delay = 1;

	// Use this for initialization
	void Start () {
	
	}

	/// <summary>
	/// Each enable restarts the countdown from delay.
	/// </summary>
	void OnEnable()
	{
		clock = delay;
	}
	
	// Update is called once per frame
	void Update () {
		if (clock >= 0)
		{
			clock -= Time.deltaTime;
			// The object deactivates itself once clock drops below zero.
			if (clock < 0)
			{
				this.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Also updates delay, so later re-enables use the new time.
	/// </summary>
	public void SetTime(float time)
	{
		this.clock = time;
		this.delay = time;
	}
}
