/*
 * Empty Unity behaviour whose Start and Update hooks do nothing.
 */
using UnityEngine;

public class WolfMovie : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
