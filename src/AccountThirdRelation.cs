/*
 * Third-party login panel with a generic login button, a QQ button and a WeChat button taken from
 * the link by index. Each button raises AccountEvent.Login_Third with a ThirdPlatform value cast
 * to int: NULL for the generic button, QQ or WEIXIN. Each then fires ClickSound on the scene's
 * static event manager. ShowLogin decides which buttons are visible for the platform's login mode.
 */
using UnityEngine;
using com.brabenor.platform;
using com.brabenor.ui;
using com.priroria.relation;
public class AccountThirdRelation : RelationView
{
    private GameObject btn_login;
    private GameObject btn_qq;
    private GameObject btn_weixin;
    public AccountThirdRelation(RelationLink list)
        : base(list)
    {
        btn_login = list.GetLinkObject(0);
        btn_qq = list.GetLinkObject(1);
        btn_weixin = list.GetLinkObject(2);
        UITool.RegistClickFun(btn_login,OnLoginThird);
        UITool.RegistClickFun(btn_qq,OnLoginQQ);
        UITool.RegistClickFun(btn_weixin,OnLoginWeixin);
    }

    private void OnLoginWeixin(GameObject go)
    {
        // The platform travels as an int rather than as the enum, so receivers must cast it back.
        CallEvent<AccountEvent>(AccountEvent.Login_Third,(int)ThirdPlatform.WEIXIN);
        AccountScene.event_accont.CallEvent(AccountSceneEvent.ClickSound);
    }

    private void OnLoginQQ(GameObject go)
    {
        CallEvent<AccountEvent>(AccountEvent.Login_Third,(int)ThirdPlatform.QQ);
        AccountScene.event_accont.CallEvent(AccountSceneEvent.ClickSound);
    }

    public override void OnEnable()
    {
        base.OnEnable();
    }

    private void OnLoginThird(GameObject go)
    {
        CallEvent<AccountEvent>(AccountEvent.Login_Third,(int)ThirdPlatform.NULL);
        AccountScene.event_accont.CallEvent(AccountSceneEvent.ClickSound);
    }

    internal void ShowLogin(PlatformLoginType login_type)
    {
        switch (login_type)
        {
            // THIRD mode shows only the QQ and WeChat buttons and hides the generic login button.
            case PlatformLoginType.THIRD://多平台登录模式
                {
                    btn_qq.SetActive(true);
                    btn_weixin.SetActive(true);
                    btn_login.SetActive(false);
                }
                break;
            // ACCOUNT and any unlisted mode use the opposite layout, where only the generic login
            // button is visible.
            case PlatformLoginType.ACCOUNT:
            default:
                {
                    btn_qq.SetActive(false);
                    btn_weixin.SetActive(false);
                    btn_login.SetActive(true);
                }
                break;
        }
    }

}
