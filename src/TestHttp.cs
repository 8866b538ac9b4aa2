/*
 * While debug mode is on, draws an on-screen button comparing the total request seconds
 * accumulated by a WWWServer and an HttpServer, and at start enables logging for the HttpServer
 * tag.
 */
using UnityEngine;
using com.brabenor.tool;
using com.brabenor.client;


public class TestHttp : MonoBehaviour {
    [SerializeField]
    private WWWServer www;

    [SerializeField]
    private HttpServer http;

	// Use this for initialization
	void Start () {
        TestTool.SetTag(HttpServer.Tag, true);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnGUI()
    {
        if (DebugMode.IsEnable())
        {
            string txt = string.Format("WWW:{0}s\nHttp:{1}s", www.GetTotalTime().ToString("f4"), http.GetTotalTime().ToString("f4"));
            GUI.Button(new Rect(300, 0, 100, 50), txt);
        }
    }

   
}
