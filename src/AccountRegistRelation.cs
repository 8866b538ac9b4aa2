/*
 * Registration form view that reads a mobile number, verification code and password twice, then
 * raises account events. The constructor takes two buttons, four inputs and a close button from
 * the link by fixed index and wires the click handlers. Every input is cleared whenever the view
 * is enabled. The send-code button checks only the mobile field before raising
 * AccountEvent.Regist_Verify. The register button checks its fields in order and stops at the
 * first failure with a hint. Both successful clicks also fire ClickSound on
 * AccountScene.event_accont, so that static manager must already exist.
 */
using UnityEngine;
using com.priroria.relation;
using com.brabenor.ui;
public class AccountRegistRelation : RelationView
{
    public GameObject btn_regist;
    public GameObject btn_send;
    private UIInput input_mobile;
    private UIInput input_verify;
    private UIInput input_password;
    private UIInput input_password_confirm;
    private GameObject btn_close;
    /// <summary>
    /// Indices 0 to 6 must match the order of objects on the RelationLink; a shifted index binds
    /// the wrong object or component.
    /// </summary>
    public AccountRegistRelation(RelationLink list)
        : base(list)
    {
        btn_regist = list.GetLinkObject(0);
        btn_send = list.GetLinkObject(1);
        input_mobile = list.GetLinkComponent<UIInput>(2);
        input_verify = list.GetLinkComponent<UIInput>(3);
        input_password = list.GetLinkComponent<UIInput>(4);
        input_password_confirm = list.GetLinkComponent<UIInput>(5);
        btn_close = list.GetLinkObject(6);
        UITool.RegistClickFun(btn_regist,OnRegistClick);
        UITool.RegistClickFun(btn_send, OnVerifyClick);
        UITool.RegistClickFun(btn_close,OnClose);
    }

    public override void OnEnable()
    {
        base.OnEnable();
        // Clearing here means a reopened form never shows the mobile number, code or passwords
        // from the previous attempt.
        input_mobile.value = string.Empty;
        input_password.value = string.Empty;
        input_password_confirm.value = string.Empty;
        input_verify.value = string.Empty;
    }

    private void OnClose(GameObject go)
    {
        this.Hide();
    }

    private void OnVerifyClick(GameObject go)
    {
        string mobile=input_mobile.value;
        if (string.IsNullOrEmpty(mobile))
        {
            MessageTool.Hint("请输入正确的手机号");
            return;
        }
        CallEvent<AccountEvent>(AccountEvent.Regist_Verify,new object[1]{mobile});
        AccountScene.event_accont.CallEvent(AccountSceneEvent.ClickSound);
    }

    private void OnRegistClick(GameObject go)
    {
        string mobile = input_mobile.value;
        if (string.IsNullOrEmpty(mobile))
        {
            MessageTool.Hint("请输入正确的手机号");
            return;
        }
        string verify = input_verify.value;
        if (string.IsNullOrEmpty(verify))
        {
            MessageTool.Hint("请输入验证码");
            return;
        }
        string password = input_password.value;
        string password_confirm = input_password_confirm.value;
        
        // Only the first password is tested for emptiness; a non-empty password with an empty
        // confirmation is caught by the equality check below.
        if (string.IsNullOrEmpty(password))
        {
            MessageTool.Hint("请输入密码");
            return;
        }
        // String != is an ordinal comparison, so "abc" and "abc " count as a mismatch.
        if (password != password_confirm)
        {
            MessageTool.Hint("两次输入密码不一致");
            return;
        }

      // The arguments are positional (mobile, code, password), so any handler reading objs must
      // use that order.
      CallEvent<AccountEvent>(AccountEvent.Regist, new object[3] { mobile, verify, password });
      AccountScene.event_accont.CallEvent(AccountSceneEvent.ClickSound);
    }
}
