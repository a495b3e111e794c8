/*
 * Main menu form. It marks the user as logged in and binds buttons that open settings, the card
 * panel, the AR game scenes and the scan-code panel. The first time the form wakes in a run it
 * fetches the published version string and shows the version panel when that string differs from
 * DataCacheManager.bundleVersion. Displaying the form starts the background music.
 */
using UnityEngine;
using Assets.SelfCreated.Utility;
using UIFW;
using DG.Tweening;
using BlankFramework;

public class UIMainPanel : BaseUIForms
{

    public UIMainPanel()
    {

    }
    public override void Awake()
    {
        base.Awake();
        InitViewFun();
        // The static flag lets the check run once per run; it is set right after the request is
        // sent, so a failed request is not retried.
        if (!DataCacheManager._isVersion)
        {
            NetWorkManager.Instance.SendGetTypeForString("http://cdn.example/VersionManagement/versionmanagement.txt",
                 SuccessCallBack,
                 ErrorCallBack);

            DataCacheManager._isVersion = true;
        }
    }

    private void SuccessCallBack(string result)
    {
        // Exact string comparison, so any difference, including extra whitespace, opens the
        // version panel.
        if (DataCacheManager.bundleVersion== result)
        {

            
        }
        else
        {
            UIManager.GetInstance.ShowUIForms("UIVersionPanel");

        }
        
    }

    private void ErrorCallBack()
    {
        

    }

    /// <summary>
    /// 初始化界面
    /// </summary>
    private void InitViewFun()
    {
        // Reaching the main menu counts as logged in; the launcher reads this flag to skip the
        // login panel.
        DataCacheManager._isLoginIn = true;
        CurrentUIType.UIForms_Type = UIFormType.Normal;
        CurrentUIType.UIForms_ShowMode = UIFormShowMode.Normal;
        CurrentUIType.UIForms_LucencyType = UIFormLucencyType.Translucence;
        CurrentUIType.UI_AnimationType=UIAnimationType.Null;

        //关闭按钮点击事件
        BindingButtonEvent("CloseBtn", (p) =>
        {
            Debug.Log("点击了关闭按钮");

            Application.Quit();
        });

        //设置按钮
        BindingButtonEvent("SetUpBtn", (p) =>
        {
            UIManager.GetInstance.ShowUIForms("UISystemSettingPanel");
            Debug.Log("点击了系统设置按钮");
        });


        //植物按钮
        BindingButtonEvent("Btn_Plant", (p) =>
        {
            Debug.Log("点击了植物生长按钮");
            UIManager.GetInstance.ShowUIForms("UIGamePanel");

            UIManager.GetInstance.CloseUIForms("UIMainPanel");
        });

        BindingButtonEvent("Btn_Play", (p) =>
        {
            GlobalManager.IsEnterARMain = false;
            Debug.Log("点击了游戏对战按钮");
            // Clears the flag before loading the game scene additively.
            SceneManager.Instance.LoadLevelLoadingAdditiveAsync("ARGame");
        });

        BindingButtonEvent("Btn_Tutule", (p) =>
        {
            GlobalManager.IsEnterARMain = false;
            Debug.Log("点击了涂涂乐按钮");
            SceneManager.Instance.LoadLevelLoadingAdditiveAsync("ARTutule");
        });

        BindingButtonEvent("saomaBtn", (p) =>
        {
            // Finds the scan panel by name under the object named "Canvas", activates it, then
            // starts its camera.
            GameObject scanCodePanel = Tools.Child(GameObject.Find("Canvas"), "UIScanCodeLoginPanel");
            scanCodePanel.SetActive(true);
            scanCodePanel.GetComponent<UIScanCodeLoginPanel>().OpenCamera();
        });
    }


    #region 隐藏和显示方法
    /// <summary>
    /// 隐藏方法
    /// </summary>
    public override void Hiding()
    {
        base.Hiding();
    }
    /// <summary>
    /// 显示方法（被调用后，界面显示）
    /// </summary>
    public override void Display()
    {
        base.Display();

        // Starts the background music from Resources each time the menu is shown.
        MusicManager.Instance.PlayBackGround(Resources.Load<AudioClip>("Audios/backmusic"));


    }
    #endregion

}
