using UnityEngine;


[ExecuteInEditMode]
public class LookAtObject : MonoBehaviour {

	[SerializeField]
	Transform target;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// Runs in edit mode too, so the rotation follows the target while editing.
		if(target!=null)
			transform.LookAt( target );
	}
}
