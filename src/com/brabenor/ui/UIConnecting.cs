/*
 * Shows a busy indicator only after the object has stayed enabled for delay seconds: each enable
 * hides it and restarts the countdown, and Update reveals it once the time runs out.
 */
using UnityEngine;

namespace com.brabenor.ui
{
	public class UIConnecting : MonoBehaviour
	{
		[SerializeField]
		private GameObject go_indicator;

		private float curr_delay;

		[SerializeField]
		private float delay = 0.5f;
		// Use this for initialization
		void Start ()
		{
		
		}

		void OnEnable ()
		{
			curr_delay = delay;
			go_indicator.SetActive (false);
		}
	
		// Update is called once per frame
		void Update ()
		{
			if (!go_indicator.activeSelf) {
				curr_delay -= Time.deltaTime;
				if (curr_delay < 0)
					go_indicator.SetActive (true);
			}
		}
	}
}
