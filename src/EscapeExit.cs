/*
 * Shows one quit-confirmation dialog when Escape is pressed and quits if the player confirms.
 * show_escape blocks a second dialog until the callback clears it. Update has to be called each
 * frame by an owning object.
 */
using UnityEngine;
using com.brabenor.ui;

public class EscapeExit {
    bool show_escape = false;
    internal void Update() {
        if (Input.GetKeyDown(KeyCode.Escape) && !show_escape) {
            show_escape = true;
            MessageTool.SelectBox("您确定要退出游戏吗?", new SelectMessageBoxRelation.Callback(OnEscapeDialog),true);
        }
    }
    private void OnEscapeDialog(SelectMessageBoxRelation box, bool b, object[] objs) {
        box.Destroy();
        // The flag is reset for either answer, so cancelling lets Escape open the dialog again.
        show_escape = false;
        if (b) {
            Application.Quit();
        }
    }
}
