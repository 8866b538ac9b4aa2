/*
 * Loads an AudioClip by name from the Sound folder under Resources, returning null if none exists.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using com.brabenor.tool;
using DG.Tweening;

public static class GameResources
{

	internal static AudioClip GetAudioClip(string p)
	{
		string path;
			path = "Sound/" + p;
		return Resources.Load<AudioClip>(path);
	}

    
}
