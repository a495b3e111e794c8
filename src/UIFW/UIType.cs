/*
 * Per-form settings read by UIManager. The form type picks the parent layer, the show mode picks
 * which forms get hidden, and IsClearStack drops restore records. The defaults make a Normal-layer
 * form that hides nothing.
 */
namespace UIFW
{
    /// <summary>
    /// 窗体类型：位置、显示方式、透明度、打开动画
    /// </summary>
    public class UIType
    {
        public UIFormType UIForms_Type = UIFormType.Normal;
        public UIFormShowMode UIForms_ShowMode = UIFormShowMode.Normal;
        public UIFormLucencyType UIForms_LucencyType = UIFormLucencyType.Translucence;
        public UIAnimationType UI_AnimationType = UIAnimationType.Null;
        /// <summary>
        /// 显示时清空之前记录的待恢复窗体
        /// </summary>
        public bool IsClearStack = false;
    }

    public enum UIFormType
    {
        Normal,
        /// <summary>
        /// PopUp forms are parented under the PopUp layer and are the only forms that HidePrevious
        /// hides.
        /// </summary>
        PopUp,
    }

    /// <summary>
    /// Normal：与其他窗体并存；HideOther：隐藏所有显示的窗体，关闭时恢复；HidePrevious：隐藏上一个弹出窗体，关闭时恢复
    /// </summary>
    public enum UIFormShowMode
    {
        Normal,
        HideOther,
        HidePrevious,
    }

    public enum UIFormLucencyType
    {
        Translucence,
    }

    public enum UIAnimationType
    {
        Null,
    }
}
