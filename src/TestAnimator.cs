using UnityEngine;

/// <summary>
/// Debug script. A, S and D play idle1, idle2 and idle3 on every child Animator found at Start.
/// </summary>
public class TestAnimator : MonoBehaviour {

	Animator[] animator;

	// Use this for initialization
	void Start () {
		animator = GetComponentsInChildren<Animator>();
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown(KeyCode.A))
		{
			Play("idle1");
		}
		if (Input.GetKeyDown(KeyCode.S))
		{
			Play("idle2");
		}
		if (Input.GetKeyDown(KeyCode.D))
		{
			Play("idle3");
		}
	
	}


	void Play(string p)
	{
		foreach(var anim in animator)
		{
			anim.Play(p);
		}
	}
}
