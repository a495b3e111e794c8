/*
 * Creates UI forms from Resources by name on demand and tracks which ones are showing. Paths come
 * from the UIFormsPaths table. Each form is instantiated once, parented under Normal or PopUp on a
 * canvas that persists across scenes, and cached. ShowUIForms may hide other forms according to
 * the new form's show mode and records them so CloseUIForms can display them again.
 * closeAllCurrentShowUIForms hides everything without restoring. SetPath reloads both tables and
 * discards every cached form.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace UIFW
{
    /// <summary>
    /// UI管理器：按窗体名称创建、显示与关闭窗体
    /// </summary>
    public class UIManager
    {
        private static UIManager _Instance;
        /// <summary>
        /// 卡片图片地址 -> 精灵路径
        /// </summary>
        public static Dictionary<string, string> _DicUIImagePath;
        /// <summary>
        /// Form name to Resources path. Names missing here cannot be created.
        /// </summary>
        private Dictionary<string, string> _DicFormsPaths;
        private readonly Dictionary<string, BaseUIForms> _DicAllUIForms = new Dictionary<string, BaseUIForms>();
        /// <summary>
        /// Kept in show order, so the last PopUp entry is the one HidePrevious hides.
        /// </summary>
        private readonly List<string> _ListCurrentShowUIForms = new List<string>();
        /// <summary>
        /// 窗体名称 -> 它显示时隐藏、关闭时恢复的窗体
        /// </summary>
        private readonly Dictionary<string, List<string>> _DicHiddenUIForms = new Dictionary<string, List<string>>();
        private readonly Transform _TraNormal;
        private readonly Transform _TraPopUp;

        /// <summary>
        /// Created lazily on first access, which instantiates the canvas, so the first call needs
        /// Unity's main thread.
        /// </summary>
        public static UIManager GetInstance => _Instance ??= new UIManager();

        private UIManager()
        {
            // The Canvas prefab must contain children named Normal and PopUp.
            GameObject canvas = Object.Instantiate(Resources.Load<GameObject>("Canvas"));
            Object.DontDestroyOnLoad(canvas);
            _TraNormal = Tools.Child(canvas, "Normal").transform;
            _TraPopUp = Tools.Child(canvas, "PopUp").transform;
            SetPath();
        }

        /// <summary>
        /// （重新）读取窗体路径表与图片路径表，并销毁已创建的窗体，之后按需重新创建
        /// </summary>
        public void SetPath()
        {
            _DicFormsPaths = JsonSerializer.Deserialize<Dictionary<string, string>>(Resources.Load<TextAsset>("UIFormsPaths").text);
            _DicUIImagePath = JsonSerializer.Deserialize<Dictionary<string, string>>(Resources.Load<TextAsset>("UIImagePath").text);
            // Destroy is deferred, but the cache is cleared now, so the next show instantiates a
            // fresh copy from the reloaded paths.
            foreach (BaseUIForms form in _DicAllUIForms.Values)
            {
                Object.Destroy(form.gameObject);
            }
            _DicAllUIForms.Clear();
            _ListCurrentShowUIForms.Clear();
            _DicHiddenUIForms.Clear();
        }

        public void ShowUIForms(string uiFormName)
        {
            BaseUIForms form = LoadUIForm(uiFormName);
            // Names with no cached form and no path are ignored, as are forms already showing.
            if (form == null || _ListCurrentShowUIForms.Contains(uiFormName))
            {
                return;
            }
            List<string> hidden = new List<string>();
            if (form.CurrentUIType.UIForms_ShowMode == UIFormShowMode.HideOther)
            {
                // HideOther hides every form that is currently shown.
                hidden.AddRange(_ListCurrentShowUIForms);
            }
            else if (form.CurrentUIType.UIForms_ShowMode == UIFormShowMode.HidePrevious)
            {
                // HidePrevious hides only the most recently shown PopUp. For example, with [Main,
                // PopA, PopB] showing it hides PopB alone. If no PopUp is showing, nothing is
                // hidden.
                hidden.AddRange(_ListCurrentShowUIForms.Where(n => _DicAllUIForms[n].CurrentUIType.UIForms_Type == UIFormType.PopUp).TakeLast(1));
            }
            foreach (string name in hidden)
            {
                _ListCurrentShowUIForms.Remove(name);
                _DicAllUIForms[name].Hiding();
            }
            // Clearing drops the restore records of all other forms, so closing them later
            // restores nothing. This form's own record is still written next.
            if (form.CurrentUIType.IsClearStack)
            {
                _DicHiddenUIForms.Clear();
            }
            // Replaces any earlier record for this name. An empty list is stored when nothing was
            // hidden.
            _DicHiddenUIForms[uiFormName] = hidden;
            _ListCurrentShowUIForms.Add(uiFormName);
            form.Display();
        }

        /// <summary>
        /// 关闭窗体，并恢复它显示时隐藏的窗体
        /// </summary>
        public void CloseUIForms(string uiFormName)
        {
            // Closing a form that is not showing does nothing, and any restore record it has is
            // kept.
            if (!_ListCurrentShowUIForms.Remove(uiFormName))
            {
                return;
            }
            _DicAllUIForms[uiFormName].Hiding();
            if (_DicHiddenUIForms.Remove(uiFormName, out List<string> hidden))
            {
                // Skips forms that are already showing again. For example, if X hid [A,B] and A
                // was reopened, closing X redisplays only B. Restored forms go to the end of the
                // show list.
                foreach (string name in hidden.Where(n => !_ListCurrentShowUIForms.Contains(n)))
                {
                    _ListCurrentShowUIForms.Add(name);
                    _DicAllUIForms[name].Display();
                }
            }
        }

        /// <summary>
        /// 关闭所有显示的窗体（except除外），不恢复被隐藏的窗体
        /// </summary>
        public void closeAllCurrentShowUIForms(string except = "")
        {
            // ToList takes a snapshot because the loop removes from the list. The form named
            // except stays shown.
            foreach (string name in _ListCurrentShowUIForms.Where(n => n != except).ToList())
            {
                _ListCurrentShowUIForms.Remove(name);
                _DicAllUIForms[name].Hiding();
            }
            // Every restore record is dropped, including the record for except.
            _DicHiddenUIForms.Clear();
        }

        private BaseUIForms LoadUIForm(string uiFormName)
        {
            // Instantiates only when the form is not cached and a path exists. Otherwise it
            // returns the cached form, or null.
            if (!_DicAllUIForms.TryGetValue(uiFormName, out BaseUIForms form) && _DicFormsPaths.TryGetValue(uiFormName, out string path))
            {
                form = Object.Instantiate(Resources.Load<GameObject>(path)).GetComponent<BaseUIForms>();
                // CurrentUIType is read from the new instance, so the prefab's serialized settings
                // decide the parent layer.
                form.transform.SetParent(form.CurrentUIType.UIForms_Type == UIFormType.PopUp ? _TraPopUp : _TraNormal);
                // Starts inactive, so the form appears only through Display.
                form.gameObject.SetActive(false);
                _DicAllUIForms[uiFormName] = form;
            }
            return form;
        }
    }
}
