/*
 * Main account login panel. Its agreement toggle gates login, register, device login and
 * third-party login, while the forget-password and user-agreement buttons stay open. Clicks are
 * raised as AccountEvents to the manager. The manager fills the fields through SetDefaultAccount
 * and, after a successful account login, reads IsSavePassword to decide what to store.
 */
using MiniJSON;
using UnityEngine;
using com.priroria.relation;
using com.brabenor.ui;
using com.brabenor.tool;

public class AccountLoginRelation : RelationView
{
    GameObject btn_login;
    GameObject btn_regist;
    GameObject btn_forget;
    GameObject btn_login_device;
    GameObject btn_login_third;
    UIToggle toggle_agree;
    GameObject btn_user;
    UIInput input_account;
    UIInput input_password;
    UIToggle toggle_save_password;

    public AccountLoginRelation(RelationLink list)
        : base(list)
    {
        btn_login = list.GetLinkObject(0);
        btn_regist = list.GetLinkObject(1);
        btn_forget = list.GetLinkObject(2);
        btn_login_device = list.GetLinkObject(3);
        btn_login_third = list.GetLinkObject(4);
        toggle_agree = list.GetLinkComponent<UIToggle>(6);
        btn_user = list.GetLinkObject(7);
        input_account = list.GetLinkComponent<UIInput>(8);
        input_password = list.GetLinkComponent<UIInput>(9);
        toggle_save_password = list.GetLinkComponent<UIToggle>(10);

        // The agreement starts ticked. OnAgreeChange is added only after this Set, so it is not
        // registered when the initial value is applied.
        toggle_agree.Set(true);
        EventDelegate.Add(toggle_agree.onChange, OnAgreeChange);

        UITool.RegistClickFun(btn_login, OnLogin);
        UITool.RegistClickFun(btn_regist, OnRegist);
        UITool.RegistClickFun(btn_forget, OnForget);
        UITool.RegistClickFun(btn_user,OnUserClick);
        UITool.RegistClickFun(btn_login_device, OnLoginDevice);
        UITool.RegistClickFun(btn_login_third, OnLoginThird);
    }

    public override void OnEnable()
    {
        base.OnEnable();
    }

    private void OnForget(GameObject go)
    {
        CallEvent(AccountEvent.Show_Forget);
        AccountScene.event_accont.CallEvent(AccountSceneEvent.ClickSound);
    }

    private void OnLoginThird(GameObject go)
    {
        if (!toggle_agree.value)
        {
            return;
        }
        CallEvent(AccountEvent.Login_Third, 0);
        AccountScene.event_accont.CallEvent(AccountSceneEvent.ClickSound);
    }

    private void OnLoginDevice(GameObject go)
    {
        if (!toggle_agree.value)
        {
            return;
        }
        CallEvent(AccountEvent.Login_Device);
        AccountScene.event_accont.CallEvent(AccountSceneEvent.ClickSound);
    }

    /// <summary>
    /// Only the login and register buttons change state here. The device and third-party buttons
    /// stay as they are, but their own handlers check the toggle.
    /// </summary>
    void OnAgreeChange()
    {
        UITool.SetButtonState(btn_login, toggle_agree.value);
        UITool.SetButtonState(btn_regist, toggle_agree.value);
    }

    void OnUserClick(GameObject go)
    {
        AccountScene.event_accont.CallEvent(AccountSceneEvent.Agreement);
    }

    void OnRegist(GameObject go)
    {
        if (!toggle_agree.value)
        {
            return;
        }

        CallEvent(AccountEvent.Show_Regist);
        AccountScene.event_accont.CallEvent(AccountSceneEvent.ClickSound);
    }

    void OnLogin(GameObject go)
    {
        if (!toggle_agree.value)
        {
            return;
        }
        // The raw field values are passed on; emptiness is checked by the manager's
        // LoginWithAccount.
        CallEvent(AccountEvent.Login, input_account.value, input_password.value);
        AccountScene.event_accont.CallEvent(AccountSceneEvent.ClickSound);
    }

    /// <summary>
    /// Shows the panel with login and register visible. The third-party button is visible only when
    /// show_weixin is true.
    /// </summary>
    public void ShowLogin( bool login_first, bool show_weixin )
    {
        Show();
        ClientConfig cc = DataManager.Get<ClientConfig>("client_config");
        bool debug = cc.release;

        btn_login.SetActive(true);
        btn_regist.SetActive(true);
        btn_login_third.SetActive(show_weixin);
    }

    internal void SetDefaultAccount(string username,string password)
    {
        input_account.value = username;
        input_password.value = password;
        // The save-password box is ticked exactly when a non-empty password was given, so a
        // restored saved password keeps being saved on the next login.
        toggle_save_password.Set(!string.IsNullOrEmpty(password) );
    }

    internal bool IsSaveAccount()
    {
        return true;
    }

    /// <summary>
    /// Read by the manager after a successful account login to decide whether the password goes
    /// into the saved account file.
    /// </summary>
    internal bool IsSavePassword()
    {
        return toggle_save_password.value;
    }
}
