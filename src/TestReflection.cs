/*
 * At start, turns on the BundleManager tag through TestTool, sets the bundle manager's asset
 * directory to Test and downloads config from the Android/BridgeData streaming-assets path.
 */
using UnityEngine;

public class TestReflection : MonoBehaviour {

	[SerializeField]
	BundleManager bundle;

	// Use this for initialization
	void Start () {
		com.brabenor.tool.TestTool.SetTag("BundleManager", true);

		bundle.SetAssetDirectory("Test");
		bundle.DownloadSource("config", com.brabenor.tool.StreamAssetsLoader.GetStreamingAssetsPath("Android/BridgeData/"), OnDownLoadOver);
	}

	void OnDownLoadOver()
	{
	}

	void OnLoadOver(BundleManager.BundleData data, AssetBundle bundle)
	{
	}
	
	// Update is called once per frame
	void Update () {
	
	}

}
