/*
 * Lists finished downloads tagged "package" as card items and runs an edit, select and delete flow
 * over them. Items are pooled in allCardManagerItems and reused by list position. Each item's
 * index points back into m_downloadItemModels, so the two lists must stay in step. LoadData runs
 * when the open animation callback fires. Deleting destroys every item and reopens the panel, so
 * the list is rebuilt from the download manager.
 */
using System;
using System.Collections.Generic;
using BlankFramework;
using UIFW;
using UnityEngine.UI;
using UnityEngine;

public class UICardManagerPanel : BaseUIForms
{

    private List<DownloadItemModel> m_downloadItemModels;
    private List<CardManagerItem> allCardManagerItems;


    private Text EditorText;
    private Text DeleteText;
    private Text CancelText;
    private Text TitilText;
    private GameObject EditorBtn;
    private GameObject DeleteBtn;
    private GameObject CancelBtn;

    private CardManagerItem itemPrefab;
    private Transform Content;

    public int deleteNumber;
    private CardManagerItem cardTemp;

    public override void Awake()
    {
        base.Awake();
        InitViewFun();
    }

    private void InitViewFun()
    {
        // Registered in DataCacheManager so other code can reach this panel, for example to call
        // SetButtons.
        DataCacheManager._uICardManagerPanel = this;
        allCardManagerItems = new List<CardManagerItem>();


        itemPrefab = Resources.Load<CardManagerItem>(@"Prefabs\UIItem\CardManagerItem");
        Content = Tools.Child(gameObject, "Content")
                                            .transform;

        EditorBtn = Tools.Child(gameObject, "EditorBtn");
        DeleteBtn = Tools.Child(gameObject, "DeleteBtn");
        CancelBtn = Tools.Child(gameObject, "CancelBtn");


        EditorText = Tools.Child(gameObject, "EditorText").GetComponent<Text>();
        DeleteText = Tools.Child(gameObject, "DeleteText").GetComponent<Text>();
        CancelText = Tools.Child(gameObject, "CancelText").GetComponent<Text>();
        TitilText = Tools.Child(gameObject, "TitilText").GetComponent<Text>();
        TitilText.text = LanguagePackageManager.Instance.GetValue("MainCardsManager-NavigationBar-title");
        EditorText.text = LanguagePackageManager.Instance.GetValue("MainCardsManager-MainCardsManagerEditorButton-editor");
        DeleteText.text = LanguagePackageManager.Instance.GetValue("MainCardsManager-MainCardsManagerEditorButton-delete");
        CancelText.text = LanguagePackageManager.Instance.GetValue("MainCardsManager-MainCardsManagerEditorButton-cancel");

        CurrentUIType.UIForms_Type = UIFormType.PopUp;
        CurrentUIType.UIForms_ShowMode = UIFormShowMode.HideOther;
        CurrentUIType.UIForms_LucencyType = UIFormLucencyType.Translucence;
        CurrentUIType.UI_AnimationType = UIAnimationType.Null;
        // Set together with HideOther so the UI stack is cleared when the panel opens.
        CurrentUIType.IsClearStack = true;
        BindingButtonEvent("CloseBtn", p =>
        {
            Debug.Log("点击了关闭按钮");
            UIManager.GetInstance.CloseUIForms("UICardManagerPanel");
            // Closing returns to the game panel explicitly.
            UIManager.GetInstance.ShowUIForms("UIGamePanel");
        });

        BindingButtonEvent("EditorBtn", p =>
        {
            EditorBtnClick();
            Debug.Log("点击了编辑按钮");

        });

        BindingButtonEvent("DeleteBtn", p =>
        {
            DeleteBtnClick();
            Debug.Log("点击了删除按钮");
        });

        BindingButtonEvent("CancelBtn", p =>
        {
            CancelBtnClick();
            Debug.Log("点击了取消按钮");
        });
    }


    private void LoadData()
    {
        DeleteBtn.SetActive(false);
        CancelBtn.SetActive(false);
        EditorBtn.SetActive(true);
        // Only completed downloads tagged "package" become cards; unfinished ones and other tags
        // are skipped.
        List<DownloadItemModel> downloadItemModels = DownLoadManager.Instance.GetAllDownloadTaskList();
        m_downloadItemModels=new List<DownloadItemModel>();
        foreach (DownloadItemModel downloadItemModel in downloadItemModels)
        {
            if (downloadItemModel.Tag.Equals("package")&&downloadItemModel.IsDownloadFinsh)
            {
                m_downloadItemModels.Add(downloadItemModel);
            }

        }
        UpdateCards(m_downloadItemModels);

    }

    /// <summary>
    /// Reuses existing items by position and instantiates a new one only when the pool is shorter
    /// than the data.
    /// </summary>
    private void UpdateCards(List<DownloadItemModel> downloadItemModels)
    {
        if (downloadItemModels != null)
        {
            for (int i = 0; i < downloadItemModels.Count; i++)
            {
                DownloadItemModel downloadItemModel = m_downloadItemModels[i];
                // Data is split on '|' with empty parts dropped; for "a|b|c", the url is "b" and
                // the title is "c".
                string[] datas = downloadItemModel.Data.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);


                if (allCardManagerItems.Count <= i)
                {
                    cardTemp = Instantiate(itemPrefab);
                    cardTemp.transform.SetParent(Content);
                    cardTemp.transform.localPosition = Vector3.zero;
                    cardTemp.transform.localScale = Vector3.one;
                    allCardManagerItems.Add(cardTemp);
                }
                else
                {
                    cardTemp = allCardManagerItems[i];
                }
                cardTemp.url = datas[1];
                cardTemp.title.text = datas[2];
                cardTemp.index = i;
                // The background sprite path is looked up by url in UIManager._DicUIImagePath.
                cardTemp.bg.sprite = Resources.Load<Sprite>(UIManager._DicUIImagePath[cardTemp.url]);
            }
        }

    }

    /// <summary>
    /// Only Cancel is shown; selecting cards drives the Delete button through SetButtons.
    /// </summary>
    private void EditorBtnClick()
    {
        DeleteBtn.SetActive(false);
        CancelBtn.SetActive(true);
        EditorBtn.SetActive(false);

        for (int i = 0; i < allCardManagerItems.Count; i++)
        {
            allCardManagerItems[i].EnterEditMode();
        }
    }

    private void CancelBtnClick()
    {
        DeleteBtn.SetActive(false);
        CancelBtn.SetActive(false);
        EditorBtn.SetActive(true);

        for (int i = 0; i < allCardManagerItems.Count; i++)
        {
            allCardManagerItems[i].ExitEditMode();
        }
    }

    /// <summary>
    /// Deletes every item whose deleteIndex is 1, mapping it through its index to the download
    /// model and removing that download by its url.
    /// </summary>
    private void DeleteBtnClick()
    {

        int deleteNumber = 0;

        foreach (CardManagerItem cardManagerItem in allCardManagerItems)
        {
            if (cardManagerItem.deleteIndex == 1)
            {
                DownloadItemModel model = m_downloadItemModels[cardManagerItem.index];

                DownLoadManager.Instance.Remove(model.DownloadUrl);
                deleteNumber++;

            }
        }

        // Listeners hear about a count change only when at least one card was removed.
        if (deleteNumber > 0)
        {
            NotificationManager.Instance.PostNotification("MAIN_CARDS_MANAGER_COUNT_CHANGED", null, "MAIN_CARDS_MANAGER_FILTER");
        }

        // Every item is destroyed and the pool emptied, then the forms are closed and this panel
        // is shown again, so LoadData rebuilds from the remaining downloads.
        for (int i = 0; i < allCardManagerItems.Count; i++)
        {
            Destroy(allCardManagerItems[i].gameObject);
        }
        allCardManagerItems.Clear();

        UIManager.GetInstance.closeAllCurrentShowUIForms();
        UIManager.GetInstance.SetPath();
        UIManager.GetInstance.ShowUIForms("UICardManagerPanel");
    }

    /// <summary>
    /// With a deleteNumber of zero only Cancel is shown; otherwise only Delete is shown.
    /// </summary>
    public void SetButtons()
    {

        if (deleteNumber == 0)
        {
            DeleteBtn.SetActive(false);
            CancelBtn.SetActive(true);
            EditorBtn.SetActive(false);
        }
        else
        {
            DeleteBtn.SetActive(true);
            CancelBtn.SetActive(false);
            EditorBtn.SetActive(false);
        }
    }

    public override void Hiding()
    {
        base.Hiding();
        // Leaves edit mode on hide, so the panel reopens in its normal state.
        CancelBtnClick();

    }
    public override void openUIAnimation_CallBack()
    {
        base.openUIAnimation_CallBack();
        // Data loads after the open animation completes, not in Awake, so each showing reads the
        // current download list.
        LoadData();
    }
}
