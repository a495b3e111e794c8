/*
 * Pop-up settings panel that wires three buttons on Awake: CloseBtn closes it, and AboutBtn and
 * LanguageBtn open the about and language forms through UIManager by name.
 */
using UIFW;

/// <summary>
/// 系统设置：关于与语言
/// </summary>
public class UISystemSettingPanel : BaseUIForms
{
    public override void Awake()
    {
        base.Awake();
        CurrentUIType.UIForms_Type = UIFormType.PopUp;

        BindingButtonEvent("CloseBtn", p =>
        {
            UIManager.GetInstance.CloseUIForms("UISystemSettingPanel");
        });
        BindingButtonEvent("AboutBtn", p =>
        {
            UIManager.GetInstance.ShowUIForms("UIAboutAsPanel");
        });
        BindingButtonEvent("LanguageBtn", p =>
        {
            UIManager.GetInstance.ShowUIForms("UIMainSettingLanguagePanel");
        });
    }
}
