/*
 * Tracks whether the game is back in play after the app was paused. Callers set OnPause and
 * OnResume through SetBackState. While in GameIng, Update records the tick count every frame, so
 * on resume the time away is measured from the last played frame. The first resume, or one after
 * more than dispose_back_state_time seconds away, goes straight to GameIng. A shorter absence
 * waits change_to_gmeWaitTime seconds in GameWait first.
 */
namespace com.brabenor.tool{
	using UnityEngine;
	using System;

	public class GameBackState : MonoBehaviour {
		private float  curr_time;

		[SerializeField]
		private float change_to_gmeWaitTime = 1f;
		[SerializeField]
		private float dispose_back_state_time = 10f;
		private MobileState curr_state = MobileState.GameIng;
		private int sys_curr_time;
		private bool into_game = true;

		void Update(){
			switch (curr_state) {
			case MobileState.OnPause:
				break;
			
			case MobileState.OnResume:
				curr_time = change_to_gmeWaitTime;
				float down_time = (System.Environment.TickCount - sys_curr_time)/1000f;
				if( into_game || down_time > dispose_back_state_time ) {
					if( into_game ) into_game = false;
					curr_state = MobileState.GameIng;
				} else {
					curr_state = MobileState.GameWait;
				}
				break;						

			case MobileState.GameWait:
				curr_time -= Time.deltaTime ;
				if( curr_time <= 0 )
				{
					curr_state = MobileState.GameIng ;
				}
				break;

			case MobileState.GameIng:

				sys_curr_time = System.Environment.TickCount;
				break;

			}
		}

		public void SetBackState( MobileState state )
		{
			curr_state = state;
		}
		public MobileState GetState()
		{
			return curr_state;
		}
		public bool GameIng()
		{
			return curr_state == MobileState.GameIng ? true : false;
		}
	}
}
