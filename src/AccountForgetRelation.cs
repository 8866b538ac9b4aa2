/*
 * Password-reset panel that collects a mobile number, a verification code and a new password
 * entered twice. It checks these locally, then raises AccountEvent.Forget_Verify or Forget_Submit
 * for the manager to send to the server. Each accepted click also raises the account scene's click
 * sound.
 */
using UnityEngine;
using com.priroria.relation;
using com.brabenor.ui;

public class AccountForgetRelation : RelationView
{
	public GameObject btn_submit;
	public GameObject btn_send;
	UIInput input_mobile;
	UIInput input_verify;
	UIInput input_password;
	UIInput input_password_confirm;
	GameObject btn_close;

	public AccountForgetRelation(RelationLink list)
		: base(list)
	{
		btn_submit = list.GetLinkObject(0);
		btn_send = list.GetLinkObject(1);
		input_mobile = list.GetLinkComponent<UIInput>(2);
		input_verify = list.GetLinkComponent<UIInput>(3);
		input_password = list.GetLinkComponent<UIInput>(4);
		input_password_confirm = list.GetLinkComponent<UIInput>(5);
		btn_close = list.GetLinkObject(6);

		UITool.RegistClickFun(btn_submit, OnSubmitClick);
		UITool.RegistClickFun(btn_send, OnVerifyClick);
		UITool.RegistClickFun(btn_close, OnClose);
	}

    /// <summary>
    /// All four fields are cleared each time the panel is shown, so entries from an earlier visit
    /// do not carry over.
    /// </summary>
    public override void OnEnable()
    {
        base.OnEnable();

        input_mobile.value = string.Empty;
        input_password.value = string.Empty;
        input_password_confirm.value = string.Empty;
        input_verify.value = string.Empty;
    }

    void OnClose(GameObject go)
    {
        Hide();
    }

	void OnVerifyClick(GameObject go)
	{
		string mobile = input_mobile.value;
		// Only emptiness is checked here; the number's format is left to the server's verify
		// reply.
		if (string.IsNullOrEmpty(mobile))
		{
			MessageTool.Hint("请输入正确的手机号");
			return;
		}
		
		CallEvent(AccountEvent.Forget_Verify, mobile);
        AccountScene.event_accont.CallEvent(AccountSceneEvent.ClickSound);
	}

	/// <summary>
	/// The checks run in this order: mobile, code, password not empty, then password and
	/// confirmation match. The first failure shows a hint and returns, so no event or sound is
	/// raised.
	/// </summary>
	void OnSubmitClick(GameObject go)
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
		if (string.IsNullOrEmpty(password))
		{
			MessageTool.Hint("请输入密码");
			return;
		}
		// The comparison is exact, so for example "abc" against "abc " fails.
		if (password != password_confirm)
		{
			MessageTool.Hint("两次输入密码不一致");
			return;
		}
		CallEvent(AccountEvent.Forget_Submit, mobile, verify, password);
        AccountScene.event_accont.CallEvent(AccountSceneEvent.ClickSound);
    }

}
