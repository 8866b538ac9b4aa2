/*
 * One clickable face: SetText uses the text as the sprite name and wires the button, so a click
 * returns that name to the callback.
 */
using UnityEngine;
using com.brabenor.ui;
using System;

public class UIChatFace : MonoBehaviour {

    [SerializeField]
    private UISprite sprite;
    [SerializeField]
    private GameObject Btn;
    private string text;
    private Action<string> fun;
    public void SetText(Action<string> fun, string text)
    {
        this.text = text;
        sprite.spriteName = text;
        UIEventListener.Get(Btn).onClick = OnBtnClick;
        this.fun = fun;
    }
    private void OnBtnClick(GameObject go)
    {
        fun.Invoke(text);
    }
}
