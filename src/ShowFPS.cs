using UnityEngine;
using DG.Tweening;




/// <summary>
/// Shows a draggable frame-rate window. Start sets the target frame rate to FPSMin.
/// </summary>
public class ShowFPS : MonoBehaviour {
	public bool allowDrag = true;
	public Rect startRect = new Rect(10, 10, 75, 50); // The rect the window is initially displayed at.
	
	public bool updateColor = true; // Do you want the color to change if the FPS gets low
	private Color color = Color.white; // The color of the GUI, depending of the FPS ( R <= 10 < Y < 25 <= G )
	
	private float updateInterval = 1f; // How often should the number update
	
    private float lastInterval; // Last interval end time
    private int frames; // Frames over current interval
    private float  currChangeClock;
    private float timeTotal;
    private int framesTotal;
    
	private string sFPS = string.Empty;
	private GUIStyle style; // The style the text will be displayed at, based en GUI.skin.label.

	[SerializeField]
	private int FPSMin = 30;
	[SerializeField]
	private int FPSMax = 40;
	[SerializeField]
	private float FPSChangeClock  = 10f;

	void Start(){
		Application.targetFrameRate = FPSMin;
		currChangeClock = FPSChangeClock;	
	}
	
	void Update() {
        ++frames;  
		
		float curr_time = Time.realtimeSinceStartup;
		
		// Interval ended - update gui text and start new interval
		if( curr_time > lastInterval + updateInterval ) {

			// display two fractional digits (f2 format)			
			float fps = frames / (curr_time - lastInterval);
			// Keeps fps away from zero so the ms figure never divides by zero.
			float ms = 1000f/Mathf.Max(fps, 0.00001f);
			sFPS = ms.ToString("f1")+"ms "+fps.ToString( "f2");
			if( fps >= 25 ){
				color = Color.green ;
			}else if( fps <= 10 ){
				color = Color.red;
			}else{
				color = Color.yellow;
			}
			
			// Totals build up across intervals until the change clock runs out, giving a longer
			// average than one interval.
			timeTotal += curr_time - lastInterval ;
			lastInterval = curr_time;		
			framesTotal += frames ;
			frames = 0;

			currChangeClock -= timeTotal;

		}

        //负的，正常方式
		if( FPSChangeClock > 0 && currChangeClock <0 ){
			// Only runs when FPSChangeClock is positive; resetting the totals starts the next
			// average fresh.
			currChangeClock = FPSChangeClock;
			float avgFps = framesTotal/timeTotal;
			int currFps = Application.targetFrameRate ;
			int nextFps = currFps;

			// An average within 0.5 of the target raises it by one, and 2.5 or more below lowers
			// it. E.g. with target 30, an average of 29.6 gives 31 and 27.4 gives 29, both before
			// clamping.
			if( avgFps +0.5f >= currFps ){
				nextFps ++;
			}else if ( avgFps +2.5f <= currFps ){
				nextFps --;
			}
			nextFps = Mathf.Clamp( nextFps ,FPSMin ,FPSMax);
			if( nextFps != currFps ) {
			}


			framesTotal =0;
			timeTotal = 0;

		}

	}
	
	void OnGUI() {
		// Built lazily because GUI.skin can only be read inside OnGUI.
		if(style == null) {
			style = new GUIStyle(GUI.skin.label);
			style.normal.textColor = Color.white;
			style.alignment = TextAnchor.MiddleCenter;
		}

		
		GUI.color = updateColor?color:Color.white;
		startRect = GUI.Window(0, startRect,DoMyWindow, string.Empty);		
	}
	void DoMyWindow(int windowID) {
		GUI.Label(new Rect(0, 0, startRect.width, startRect.height), sFPS + " FPS", style);
		// The drag area covers the whole window.
		if (allowDrag) GUI.DragWindow(new Rect(0, 0, Screen.width, Screen.height));
	}
}
