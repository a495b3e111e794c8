/*
 * Pop-up panel that shows a photo texture and its file path. On Awake it stores itself in
 * DataCacheManager so other code can fill it, and its CloseBtn closes it through UIManager by form
 * name.
 */
using BlankFramework;
using UIFW;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 分享界面：显示拍下的照片与保存路径
/// </summary>
public class UISharePanel : BaseUIForms
{
    public override void Awake()
    {
        base.Awake();
        // Only the latest instance to run Awake is kept here.
        DataCacheManager._uISharePanel = this;
        CurrentUIType.UIForms_Type = UIFormType.PopUp;

        BindingButtonEvent("CloseBtn", p =>
        {
            UIManager.GetInstance.CloseUIForms("UISharePanel");
        });
    }

    public void ARMainShareUIViewController(string filepath, Texture2D texture, string shareText)
    {
        Tools.Child(gameObject, "Photo").GetComponent<RawImage>().texture = texture;
        Tools.Child(gameObject, "PathText").GetComponent<Text>().text = filepath;
    }
}
