/*
 * Stops an Animation that keeps playing longer than its clip length plus allow_time. Update drives
 * a small state machine: the first playing frame moves Stop to StartPlay, the next frame arms the
 * countdown, and each later frame subtracts deltaTime until the countdown goes negative. If
 * playback ends on its own, the state returns to Stop.
 */
using UnityEngine;

public class EnforceStopAnimation : MonoBehaviour 
{

	[SerializeField]
	private float allow_time = 1f;
	private enum PlayState
	{
		StartPlay ,
		Play_Ing ,
		Stop   ,
	}

	private PlayState state;
	private Animation anim;
	private float  curr_time;
	private float  anim_time;
	void Awake()
	{
		anim = gameObject.GetComponent<Animation>();
	}


	void Update()
	{
		if(anim == null || !anim.clip)
		{
			return ;
		}

		if(anim.isPlaying)
		{
			StopTimer();
		}
		else
		{
			state = PlayState.Stop;
		}


	}

	void StopTimer()
	{
		switch (state) {
		case PlayState.Stop:
			state = PlayState.StartPlay;
			break;

		case PlayState.StartPlay:
			// Example: a 2 s clip with allow_time 1 is stopped after about 3 s.
			curr_time = anim.clip.length + allow_time;
			state = PlayState.Play_Ing;
			break;

		case PlayState.Play_Ing:

			curr_time -= Time.deltaTime;
			if(curr_time < 0 )
			{
				anim.Stop();
				state = PlayState.Stop;
			}
			break;
		}

	}

}
