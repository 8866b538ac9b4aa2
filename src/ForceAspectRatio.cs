/*
 * Every frame, including in the editor, sets the attached camera's aspect to horizontal divided by
 * vertical.
 */
using UnityEngine;

[ExecuteInEditMode]
    public class ForceAspectRatio : MonoBehaviour
    {
    public float horizontal = 16;
    public float vertical = 9;
	void Update () {
        GetComponent<Camera>().aspect = horizontal / vertical;
	}
}
