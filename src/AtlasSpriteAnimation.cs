/*
 * Cycles a UISprite through a list of sprite keys at a fixed rate, handing each key to
 * AtlasDictionary.SetSprite. Awake falls back to the UISprite on the same object, Start counts the
 * frames, and every Update advances the clock.
 */
using UnityEngine;
using com.brabenor.ui;

public class AtlasSpriteAnimation : MonoBehaviour {
	
	[SerializeField]
	private UISprite sprite;

	[SerializeField]
	private string[] frames;

	private int SequenceNum = 0;
	private int currentFrame;
	private float timeElipsed = 0f;

	[SerializeField]
	private float fps = 20f;	//default to 20 frame per second

	private void Awake ()
	{
		if (sprite == null)
			sprite = GetComponent<UISprite> ();
	}

	// Use this for initialization
	private void Start () {
		SequenceNum = frames.Length;
	}
	
	// Update is called once per frame
	void Update () {
		AutoPlayTexture ();
	}
	
	private void AutoPlayTexture()
	{
		if(sprite && SequenceNum > 0)
		{
			timeElipsed += Time.deltaTime;
			if(timeElipsed >= 1.0/fps)
			{
				// The leftover time past one frame is dropped here; at the default 20 fps one
				// frame lasts 0.05 s.
				timeElipsed = 0f;
				currentFrame++;
				
				if(currentFrame >= SequenceNum)
				{
					currentFrame = 0;
				}
				AtlasDictionary.SetSprite(sprite, frames[currentFrame]);
			}
		}
	}
}
