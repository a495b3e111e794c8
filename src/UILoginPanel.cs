/*
 * Logs the user in through WeChat via ShareSDK. The login button starts authorization, shows a
 * mask and starts a six-second timeout. A successful authorization triggers a user-info request,
 * whose result is copied into DataCacheManager before the Main scene loads. The static helper
 * converts a Hashtable to a JSON object string.
 */
using cn.sharesdk.unity3d;
using System.Collections;
using System.Collections.Generic;
using BlankFramework;
using UIFW;
using UnityEngine;

/// <summary>
/// 用户登录界面
/// </summary>
public class UILoginPanel : BaseUIForms
{
    private GameObject masks;
    private ShareSDK ssd;
    private string loginError;
    /// <summary>
    /// Set by AuthResultHandler; the timeout coroutine reads it to decide whether to report
    /// failure.
    /// </summary>
    private bool isWeChatAuthorized;
    public UILoginPanel()
    {

    }

    public override void Awake()
    {
        base.Awake();
        InitViewFun();
    }

    private void InitViewFun()
    {
            //初始化SharaSDK
            isWeChatAuthorized = false;
        // Runs from both Awake and Display, so this state is reset each time the panel is shown.
        Debug.Log("初始化！");

        //添加SharaSDK
        ssd = base.gameObject.GetComponent<ShareSDK>();    
            //添加微信对应的事件处理方法
            ssd.authHandler -= AuthResultHandler;
            // The handler is removed before it is added, so repeated initialization leaves one
            // subscription instead of several.
            ssd.authHandler += AuthResultHandler;
        ssd.showUserHandler -= GetUserInfoResultHandler;
        ssd.showUserHandler += GetUserInfoResultHandler;


        CurrentUIType.UIForms_Type = UIFormType.Normal;
        CurrentUIType.UIForms_ShowMode = UIFormShowMode.Normal;
        CurrentUIType.UIForms_LucencyType = UIFormLucencyType.Translucence;
        CurrentUIType.UI_AnimationType=UIAnimationType.Null;

        masks = Tools.Child(gameObject, "mask");
        //微信登录按钮点击事件
        BindingButtonEvent("LoginBtn", (p) =>
        {
            ssd.Authorize(PlatformType.WeChat);
            masks.SetActive(true);
            // Starts the timeout that hides the mask if authorization has not succeeded within six
            // seconds.
            StartCoroutine(LoginFailed());
        });

        BindingButtonEvent("CloseBtn", (p) =>
        {
            // Cancels any WeChat authorization, then quits the app.
            ssd.CancelAuthorize(PlatformType.WeChat);
            Application.Quit();
        });


        // Picks the error text by language: "zh" gets Chinese, any other language gets English.
        if (LanguagePackageManager.Instance.GetLanguage() == "zh")
        {
            loginError = "登录出错！";
        }
        else
        {
            loginError = "Login Error！";
        }
    }
    IEnumerator LoginFailed()
    {
        yield return new WaitForSeconds(6);
        if (!isWeChatAuthorized)
        {
            UI_Message.GetSingle().ShowMessage("分享出错！",2);
            masks.SetActive(false);
        }
    }

    //登录授权状态改变回调函数
    void AuthResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        // Records success for LoginFailed; failure and cancel leave it false and do nothing else
        // here.
        isWeChatAuthorized = state == ResponseState.Success;
        Debug.Log("回调成功。");
        if (state == ResponseState.Success)
        {
            //用户资料
            ssd.GetUserInfo(type);
        }
        else if (state == ResponseState.Fail)
        {
        }
        else if (state == ResponseState.Cancel)
        {
        }

    }
    //获取账户详细信息状态改变回调函数
    void GetUserInfoResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        if (state == ResponseState.Success)
        {
            switch (type)
            {
                case PlatformType.WeChat:
                    // Clears old entries so only the keys from this response remain.
                    DataCacheManager.UserInfo.Clear();
                    foreach (DictionaryEntry de in result)
                    {
                        // Keys and values are stored as strings via ToString.
                        DataCacheManager.UserInfo.Add(de.Key.ToString(), de.Value.ToString());
                    }
                    Debug.Log("登录成功。");
                    // These four keys must be present in the response; a missing key makes the
                    // dictionary lookup throw.
                    string headimg = DataCacheManager.UserInfo["headimgurl"];
                    string openid = DataCacheManager.UserInfo["openid"];
                    string nickname = DataCacheManager.UserInfo["nickname"];
                    string sex = DataCacheManager.UserInfo["sex"];
                    // The sex field must parse as an integer.
                    DataCacheManager.sex = int.Parse(sex);
                    DataCacheManager.userHeadUrl = headimg;
                    DataCacheManager.userInfoname = nickname;

                    Debug.Log("登录成功。。。。");

                    masks.SetActive(false);



                    // Loads the Main scene, then swaps the login panel for the main panel.
                    SceneManager.Instance.LoadLevel("Main");
                    UIManager.GetInstance.CloseUIForms("UILoginPanel");
                    UIManager.GetInstance.ShowUIForms("UIMainPanel");
                    break;
                default:
                    break;
            }
        }
        else if (state == ResponseState.Fail)
        {
            Debug.Log("登录出错。");
            masks.SetActive(false);
        }
        else if (state == ResponseState.Cancel)
        {
            Debug.Log("登录失败。");
            masks.SetActive(false);
        }
        else
        {
            masks.SetActive(false);
            UI_Message.GetSingle().ShowMessage(loginError, 2);


        }





    }
    private void SuccessCallBack(byte[] result)
    {

        DataCacheManager.userInfoname = MiniJSON.jsonEncode(result);
        masks.SetActive(false);
        DataCacheManager._isLoginIn = true;
        Log.I(MiniJSON.jsonEncode(result));
        UI_Message.GetSingle().ShowMessage("登录成功！",2);
        SceneManager.Instance.LoadLevel("Main");
        UIManager.GetInstance.CloseUIForms("UILoginPanel");
        UIManager.GetInstance.ShowUIForms("UIMainPanel");

    }
    private void ErrorCallBack()
    {
    }


    #region 静态方法

    /// <summary>
    /// 将哈希表转换为Json字符转
    /// </summary>
    /// <param name="hr"></param>
    /// <param name="readcount"></param>
    /// <returns></returns>
    public static string HashtableToJson(Hashtable hr, int readcount = 0)
    {
        // Builds the object text by hand: each entry becomes key:value followed by a comma, and
        // the final comma is trimmed.
        string json = "{";
        foreach (DictionaryEntry de in hr)
        {//遍历Hashtable
            try
            {//过滤处理空值，也可按需自定义过滤规则
                string itemString = MiniJSON.jsonEncode(de.Key.ToString()) + ":";
                // Nested tables are converted recursively; an empty one becomes {}.
                if (de.Value is Hashtable)//多维
                {
                    Hashtable subhr = (Hashtable)de.Value;
                    if (subhr.Count > 0)
                    {
                        json += itemString + HashtableToJson(subhr, readcount++) + ",";
                    }
                    else
                    {
                        json += itemString + "{},";
                    }
                }
                else
                {
                    // Non-table values go through ToString first, so numbers are written as
                    // encoded strings.
                    string itemValue = MiniJSON.jsonEncode(de.Value.ToString()) + ",";
                    json += itemString + itemValue;
                }
            }
            catch
            {
                // An entry whose conversion throws, such as a null value, is skipped and does not
                // stop the loop.
                continue;
            }
        }
        // With no entries the result is "{}".
        json = json.TrimEnd(',') + "}";
        return json;//返回生成的Json
    }

    #endregion
    #region 隐藏和显示方法
    /// <summary>
    /// 显示方法（被调用后，界面显示）
    /// </summary>
    public override void Display()
    {
        base.Display();

        // Initializes again on every display, which also resets the authorization flag.
        InitViewFun();
    }
    #endregion

}
