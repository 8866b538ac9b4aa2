/*
 * Loading-screen component. Start empties the progress bar, and the first Update launches a
 * coroutine that waits one second and then loads the scene named boost_name asynchronously. Every
 * frame the bar grows by speed until it reaches 1, regardless of real load progress. At 0.012 per
 * frame it passes 1 after about 84 frames.
 */
using UnityEngine;
using System.Collections;
using com.brabenor.tool;
using com.priroria.relation;



public class Boost : MonoBehaviour
{
    [SerializeField]
    float speed = 0.012f;
    [SerializeField]
    string boost_name;
    [SerializeField]
    UISprite bar;
    [SerializeField]
    UILabel lable_tip;
    bool start;
    AsyncOperation async;
    // Use this for initialization
    void Start()
    {
        if (bar)
        {
            bar.fillAmount = 0;
        }
        SetPormpt();
    }

    // Update is called once per frame
    void Update()
    {
        if (!start)
        {
            StartCoroutine(loadScene());
            // The flag makes the load coroutine start once instead of every frame.
            start = true;
        }
        if (bar)
        {
            if (bar.fillAmount < 1)
            {
                bar.fillAmount += speed;
            }
        }
    }

    IEnumerator loadScene()
    {
        yield return new WaitForSeconds(1);
        async = Application.LoadLevelAsync(boost_name);
        yield return async;
    }

    public void SetPormpt()
    {

    }
}
