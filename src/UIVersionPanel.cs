/*
 * Pop-up notice of a new version whose close button removes it through UIManager.
 */
using UIFW;

/// <summary>
/// 新版本提示
/// </summary>
public class UIVersionPanel : BaseUIForms
{
    public override void Awake()
    {
        base.Awake();
        CurrentUIType.UIForms_Type = UIFormType.PopUp;

        BindingButtonEvent("CloseBtn", p =>
        {
            UIManager.GetInstance.CloseUIForms("UIVersionPanel");
        });
    }
}
