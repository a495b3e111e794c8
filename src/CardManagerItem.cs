/*
 * One row of the card management list. Its select button toggles a delete mark, keeps the panel's
 * deleteNumber in step, and asks the panel to refresh its buttons. Leaving edit mode clears the
 * mark.
 */
using BlankFramework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 卡片管理列表中的一项，编辑模式下可标记删除
/// </summary>
public class CardManagerItem : MonoBehaviour
{
    public string url;
    public Text title;
    public Image bg;
    public int index;
    /// <summary>
    /// 1：已标记删除
    /// </summary>
    public int deleteIndex;
    private GameObject selectBtn;

    void Awake()
    {
        title = Tools.Child(gameObject, "titel").GetComponent<Text>();
        bg = Tools.Child(gameObject, "bg").GetComponent<Image>();
        selectBtn = Tools.Child(gameObject, "SelectBtn");
        selectBtn.GetComponent<Button>().onClick.AddListener(() =>
        {
            // 1 - deleteIndex flips the mark between 0 and 1.
            SetDeleteIndex(1 - deleteIndex);
            DataCacheManager._uICardManagerPanel.SetButtons();
        });
    }

    /// <summary>
    /// 进入编辑模式
    /// </summary>
    public void EnterEditMode()
    {
        selectBtn.SetActive(true);
    }

    /// <summary>
    /// 退出编辑模式并取消标记
    /// </summary>
    public void ExitEditMode()
    {
        selectBtn.SetActive(false);
        SetDeleteIndex(0);
    }

    private void SetDeleteIndex(int value)
    {
        // Adds the difference, so the panel's count moves by +1, -1 or 0. For example, calling
        // ExitEditMode on an unmarked row leaves the count unchanged.
        DataCacheManager._uICardManagerPanel.deleteNumber += value - deleteIndex;
        deleteIndex = value;
        selectBtn.GetComponent<Text>().text = value == 1 ? "√" : "○";
    }
}
