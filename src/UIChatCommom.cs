/*
 * One clickable chat phrase: SetText shows the text on a label and wires the button, so a click
 * passes that same text to the callback.
 */
using UnityEngine;
using com.brabenor.ui;
using System;

public class UIChatCommom : MonoBehaviour {

    [SerializeField]
    private UILabel label;
    [SerializeField]
    private GameObject Btn;
    private string text;
    private Action<string> fun;
    public void SetText(Action<string> fun,string text)
    {
        this.text = text;
        UITool.SetText(label,text);
        UIEventListener.Get(Btn).onClick = OnBtnClick;
        this.fun = fun;
    }
    private void OnBtnClick(GameObject go)
    {
        fun.Invoke(text);
    }
}
