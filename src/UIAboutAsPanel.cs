/*
 * Sets up an about popup that hides other forms, fills its title and body from the language
 * package, closes itself from CloseBtn and opens a fixed web page from UrlBtn.
 */
using BlankFramework;
using UIFW;
using UnityEngine.UI;
using UnityEngine;

public class UIAboutAsPanel : BaseUIForms
{
    public override void Awake()
    {
        base.Awake();
        InitViewFun();
    }

    Text title;
    Text content;

    private void InitViewFun()
    {
        title=Tools.Child(gameObject, "titel").GetComponent<Text>();
        content = Tools.Child(gameObject, "const").GetComponent<Text>();
        CurrentUIType.UIForms_Type = UIFormType.PopUp;
        CurrentUIType.UIForms_ShowMode = UIFormShowMode.HideOther;
        CurrentUIType.UIForms_LucencyType = UIFormLucencyType.Translucence;
        CurrentUIType.UI_AnimationType = UIAnimationType.Null;


        BindingButtonEvent("CloseBtn", p =>
            {
                UIManager.GetInstance.CloseUIForms("UIAboutAsPanel");
            });
        BindingButtonEvent("UrlBtn", p =>
            {
                Application.OpenURL("http://dev.cardshowcase.example/cardsShow");
            });

        // Language-package keys are read once in Awake, so a later language change does not update
        // this panel.
        title.text = LanguagePackageManager.Instance.GetValue("SceneLoading-NavigationBar-title");
        content.text = LanguagePackageManager.Instance.GetValue("SceneLoading-MainSettingAbout-content");
    }
}
