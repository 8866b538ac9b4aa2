using UnityEngine;


[ExecuteInEditMode]
public class ControlParticle : MonoBehaviour {

	

	public bool runOnlyOnce = false;

	
	// check for requires renderqueue
	public int renderQueue = 10000;

	// Use this for initialization
	void Start () {
		Update();
	}
	
	// Update is called once per frame
	void Update () {

		// In play mode it disables itself on the first call, so render queues are only rewritten
		// while editing.
		if (Application.isPlaying)
		{
			enabled = false;
			return ;
		}

		Renderer[] childrenRenders = GetComponentsInChildren<Renderer>(true);
		for(int i=0;i<childrenRenders.Length;i++){
			if(childrenRenders[i]!=null&&childrenRenders[i].sharedMaterial!=null){
				// This changes the shared material, so the queue applies to every renderer using
				// it.
				childrenRenders[i].sharedMaterial.renderQueue = renderQueue;
			}
		}
	}
}
