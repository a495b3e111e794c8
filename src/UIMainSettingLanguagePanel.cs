/*
 * Pop-up language picker that hides the previous form. Choosing Chinese or English stores the
 * language, closes every shown form, calls SetPath and reloads the launcher scene, so the UI is
 * built again in the new language.
 */
using UnityEngine;
using Assets.SelfCreated.Utility;
using BlankFramework;
using UIFW;

public class UIMainSettingLanguagePanel : BaseUIForms
{


    public UIMainSettingLanguagePanel()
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
        // PopUp with HidePrevious, so the form below is hidden while the picker is shown.
        CurrentUIType.UIForms_Type = UIFormType.PopUp;
        CurrentUIType.UIForms_ShowMode = UIFormShowMode.HidePrevious;
        CurrentUIType.UIForms_LucencyType = UIFormLucencyType.Translucence;
        CurrentUIType.UI_AnimationType=UIAnimationType.Null;

        BindingButtonEvent("ZhBtn", (p) =>
        {
            LanguagePackageManager.Instance.ResetLanguage("zh");
            OnMainSettingLanguageMaskClick();

        });
        BindingButtonEvent("EnBtn", (p) => {

            LanguagePackageManager.Instance.ResetLanguage("en");
            OnMainSettingLanguageMaskClick();

        });
    }


    private   void OnMainSettingLanguageMaskClick()
    {
        //隐藏本窗体
        CloseUIForm("UIMainSettingLanguagePanel");
        // Closes every form, not only this one, before the launcher scene is reloaded.
        UIManager.GetInstance.closeAllCurrentShowUIForms(string.Empty);
        UIManager.GetInstance.SetPath();
        Application.LoadLevel("launcher");
    }
}
