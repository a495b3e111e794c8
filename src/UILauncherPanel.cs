/*
 * Launcher form that scales itself up when its opening animation plays, then decides where to go.
 * If the user is not logged in it shows the login panel; otherwise it loads the Main scene. It
 * closes itself either way, and it also opens the language picker if no language has been chosen
 * yet.
 */
using UnityEngine;
using Assets.SelfCreated.Utility;
using BlankFramework;
using UIFW;
using DG.Tweening;
public class UILauncherPanel : BaseUIForms
{

    public UILauncherPanel()
    {

    }
    public override void Awake()
    {
        base.Awake();
        InitViewFun();
    }
    /// <summary>
    /// 初始化界面
    /// </summary>
    private void InitViewFun()
    {
        CurrentUIType.UIForms_Type = UIFormType.Normal;
        CurrentUIType.UIForms_ShowMode = UIFormShowMode.Normal;
        CurrentUIType.UIForms_LucencyType = UIFormLucencyType.Translucence;
        CurrentUIType.UI_AnimationType=UIAnimationType.Null;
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
    }
    #endregion

    #region 动画方法 看情况重写
    /// <summary>
    /// 打开入口动画
    /// </summary>
    public override void openUIAnimation_CallBack()
    {
        // Scales to 1.1 over one second with an overshoot ease; routing waits until the tween
        // finishes.
        gameObject.transform.DOScale(Vector3.one*1.1f, 1.0f).SetEase(Ease.OutBack).OnComplete(()=> {
            // UIMainPanel sets this flag when it initializes, so later launches skip the login
            // panel.
            if (DataCacheManager._isLoginIn ==false)
            {
                UIManager.GetInstance.ShowUIForms("UILoginPanel");
                UIManager.GetInstance.CloseUIForms("UILauncherPanel");
            }
            else
            {
                SceneManager.Instance.LoadLevel("Main");
                UIManager.GetInstance.CloseUIForms("UILauncherPanel");
            }
            // The language picker opens on top of whichever route was taken above.
            if (string.IsNullOrEmpty(LanguagePackageManager.Instance.GetLanguage()))
            {
                UIManager.GetInstance.ShowUIForms("UIMainSettingLanguagePanel");
            }
        });
    }
    #endregion

}
