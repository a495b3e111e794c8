/*
 * Base class for windows managed by UIManager. CurrentUIType tells the manager which layer to
 * parent the form under and how it stacks with other forms. Display and Hiding toggle the
 * GameObject, and subclasses override them or the open callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UIFW
{
    /// <summary>
    /// 窗体基类
    /// </summary>
    public class BaseUIForms : MonoBehaviour
    {
        public UIType CurrentUIType = new UIType();

        public virtual void Awake()
        {
        }

        /// <summary>
        /// 显示窗体，打开动画（Null：无）结束后回调openUIAnimation_CallBack
        /// </summary>
        public virtual void Display()
        {
            gameObject.SetActive(true);
            // With no animation played, the open callback runs right after activation.
            openUIAnimation_CallBack();
        }

        /// <summary>
        /// 隐藏窗体
        /// </summary>
        public virtual void Hiding()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// 打开动画结束回调
        /// </summary>
        public virtual void openUIAnimation_CallBack()
        {
        }

        /// <summary>
        /// 给子节点（包括未激活的）按钮设置唯一的点击事件
        /// </summary>
        protected void BindingButtonEvent(string buttonName, Action<GameObject> handler)
        {
            GameObject buttonObject = Tools.Child(gameObject, buttonName);
            Button button = buttonObject.GetComponent<Button>();
            // Clearing first means repeated bindings leave a single handler. It also drops
            // listeners set up in the inspector.
            button.onClick.RemoveAllListeners();
            // The handler receives the button's own GameObject.
            button.onClick.AddListener(() => handler(buttonObject));
        }

        /// <summary>
        /// 关闭窗体
        /// </summary>
        protected void CloseUIForm(string uiFormName)
        {
            UIManager.GetInstance.CloseUIForms(uiFormName);
        }
    }
}
