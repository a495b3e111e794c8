/*
 * Loading screen form that only sets its framework display options when it wakes; it has no
 * buttons or data.
 */
using UnityEngine;
using UIFW;

public class UILoadingPanel : BaseUIForms
{


    public UILoadingPanel()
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


}
