/*
 * Shows the card catalogue. Display registers download notifications and fetches the list for the
 * current language; if the device is offline or the reply is not a JSON array, it uses the cached
 * copy instead. UpdateCardsInfo turns the model list into a pooled row of card views and greys out
 * cards whose package is not downloaded. A download click starts at once on WiFi, otherwise
 * through a confirm dialog that reads the stored index. Progress notifications move each card's
 * slider, and a finished download shows an animated unzip overlay while the package is extracted;
 * Hiding removes the observers Display added.
 */
using System.Collections.Generic;
using Assets.SelfCreated.Utility;
using BlankFramework;
using UnityEngine;
using UnityEngine.UI;
using Assets.SelfCreated.Features.MainCards.Models;
using UIFW;
using TinyJson;
using System;
using System.IO;

public class UIGamePanel : BaseUIForms
{
    /// <summary>
    /// Card views pooled by position: entry i shows m_mainCardModels[i]. The list only grows, so
    /// views are reused on every refresh.
    /// </summary>
    private List<CardsItem> allCardsItem = new List<CardsItem>();
    /// <summary>
    /// Current catalogue, either freshly parsed or read from the "maincards" cache. Its indices
    /// line up with allCardsItem and with each CardsItem.index.
    /// </summary>
    List<MainCardModel> m_mainCardModels;
    private GameObject cardsItemPrefab;
    private Transform target;
    private string urlstr = string.Empty;
    /// <summary>
    /// Trailing dots of the unzip label; Update grows this string and resets it.
    /// </summary>
    private string dots = string.Empty;
    /// <summary>
    /// Localized unzip label text, chosen in LoadData and prefixed to the dots.
    /// </summary>
    private string zipings = string.Empty;


    private Material ui;//规格材质
    private Material hui;//灰色材质
    /// <summary>
    /// Card index the non-WiFi confirm dialog acts on; OnDownLoadBtnClick sets it before it shows
    /// the dialog.
    /// </summary>
    private int index;
    private string url;
    private GameObject ZIPing;
    private GameObject nowifi;
    private MangeZip mangeZip;
    public BlankActionForString LoadErrorCallBack;
    public BlankActionForTexture LoadSuccessCallBack;

    public UIGamePanel()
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
        // Registers this instance globally so other code can reach the panel.
        DataCacheManager._uIGamePanel = this;
        ZIPing = Tools.Child(gameObject, "ZIPing");
        nowifi = Tools.Child(gameObject, "noWifi");
        mangeZip = gameObject.GetComponent<MangeZip>();
        // ui is applied to downloaded cards and hui to the rest in UpdateCardsInfo.
        ui = Resources.Load<Material>("UI/huise/UI");
        hui = Resources.Load<Material>("UI/huise/Properties");
        target = Tools.Child(gameObject, "Gird").transform;

        BindingButtonEvent("CloseBtn", (p) =>
        {
            Debug.Log("点击了关闭按钮");

            // Closes this panel before reopening the main panel, so only one of the two is shown.
            UIManager.GetInstance.CloseUIForms("UIGamePanel");
            UIManager.GetInstance.ShowUIForms("UIMainPanel");
        });

        BindingButtonEvent("SetCard", (p) =>
        {
            Debug.Log("点击了卡片管理按钮");

            UIManager.GetInstance.ShowUIForms("UICardManagerPanel");
        });

        BindingButtonEvent("noBtn", (p) =>
        {

            nowifi.SetActive(false);
        });

        // Confirm button of the non-WiFi dialog: hides the dialog and downloads the card at index,
        // the same way OnDownLoadBtnClick does on WiFi.
        BindingButtonEvent("yesBtn", (p) =>
        {
            nowifi.SetActive(false);

            // Each package goes to its own folder named after the card ID; for ID "A1" this is
            // persistentDataPath/files/packages/A1/A1.zip.
            string savePath = Application.persistentDataPath + "/files/packages/" + m_mainCardModels[index].MainCardID + "/" + m_mainCardModels[index].MainCardID + ".zip";
            // An ID that resolves outside the packages root, such as one holding "..", makes the
            // click do nothing.
            if (!IsInsidePackagesFolder(savePath))
            {
                return;
            }
            // The extra argument joins ID, image URL and name with "|", for example "A1|img|Name",
            // and tags the task as "package".
            DownLoadManager.Instance.DownLoad(m_mainCardModels[index].MainCardDownloadURL,
            savePath,
                null,
                null,
               null, false, m_mainCardModels[index].MainCardID + "|" + m_mainCardModels[index].MainCardDownloadImageURL + "|" + m_mainCardModels[index].MainCardName, "package", null);
        });
    }

    /// <summary>
    /// Resolves both paths to absolute form and checks that the target lies under
    /// persistentDataPath/files/packages.
    /// </summary>
    private static bool IsInsidePackagesFolder(string path)
    {
        string root = Path.GetFullPath(Path.Combine(Application.persistentDataPath, "files/packages"));
        // The trailing separator stops a sibling such as ".../packagesX/a.zip" from passing the
        // prefix test.
        root = root.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        string full = Path.GetFullPath(path);
        // Ordinal comparison, so the match is exact and case-sensitive.
        return full.StartsWith(root, StringComparison.Ordinal);
    }

    /// <summary>
    /// 加载数据
    /// </summary>
    private void LoadData()
    {
        // Chinese prefab path by default; the non-Chinese branch switches to the English prefab.
        string path = "Prefabs\\UIItem\\CardsItem";
        if (NetWorkManager.IsNetAvailable)
        {
            //判断网络是否可用
            if (LanguagePackageManager.Instance.GetLanguage() == "zh")
            {
                zipings = "解压中";

                NetWorkManager.Instance.SendGetTypeForString("http://cdn.example/android/android1.03/cards.txt", SuccessCallBack, ErrorCallBack);
                cardsItemPrefab = Resources.Load<GameObject>(path);
            }
            else
            {
                zipings = "Decompressioning";

                NetWorkManager.Instance.SendGetTypeForString("http://cdn.example/android/android1.03/english/cardsE.txt", SuccessCallBack, ErrorCallBack);
                path = "Prefabs\\UIItem\\CardsItemen";
                cardsItemPrefab = Resources.Load<GameObject>(path);
                // Only the English branch rewrites the dialog labels; the Chinese branch keeps the
                // prefab's own texts.
                Tools.Child(nowifi, "noWifiText").GetComponent<Text>().text = "You are in a non WiFi mode. Do you want to continue downloading?";
                Tools.Child(nowifi, "yesBtnText").GetComponent<Text>().text = "Yes";
                Tools.Child(nowifi, "noBtnText").GetComponent<Text>().text = "No";
                urlstr = "en";
            }
        }
        else
        {
            // With no network, the panel skips the request and shows the cached list.
            ErrorCallBack();
        }
    }


    /// <summary>
    /// Offline or failed fetch path: loads the prefab itself, because LoadData does not load it
    /// when there is no network.
    /// </summary>
    private void ErrorCallBack()
    {
        string path = "Prefabs\\UIItem\\CardsItem";
        if (LanguagePackageManager.Instance.GetLanguage() == "zh")
        {
            cardsItemPrefab = Resources.Load<GameObject>(path);
        }
        else
        {
            path = "Prefabs\\UIItem\\CardsItemen";
            cardsItemPrefab = Resources.Load<GameObject>(path);
        }
        // Reads the list that SuccessCallBack last saved under "maincards".
        m_mainCardModels = DataCacheManager.Instance.ReadList<MainCardModel>("maincards");
        UpdateCardsInfo();
    }

    /// <summary>
    /// 成功回调方法
    /// </summary>
    private void SuccessCallBack(string result)
    {
        Node node = Parser.Instance.Load(result);
        // A null parse result or any non-array JSON falls back to the cache instead of changing
        // the list.
        if (node != null && node.IsArray())
        {
            List<Node> nodes = (List<Node>)node;
            int count = nodes.Count;
            m_mainCardModels = new List<MainCardModel>();
            for (int i = 0; i < count; i++)
            {
                Node node1 = nodes[i];
                // Each array element becomes one model, in order, so card order follows the server
                // list.
                m_mainCardModels.Add(new MainCardModel().JsonToModelString(node1));
            }
        }
        else
        {
            ErrorCallBack();
            return;
        }

        // Overwrites the cache so a later offline visit shows this catalogue.
        DataCacheManager.Instance.SaveList(m_mainCardModels, "maincards");

        //根据数据加载界面
        UpdateCardsInfo();
    }

    /// <summary>
    /// 更新
    /// </summary>
    public void UpdateCardsInfo()
    {

        // ImageList is rebuilt on every refresh so it holds one image per current model, in model
        // order.
        Tools.Child(gameObject, "ScrollRect").GetComponent<CenterOnChild>().ImageList = new List<Image>();


        for (int i = 0; i < m_mainCardModels.Count; i++)
        {

            bool isDownload = DownLoadManager.Instance.IsDownloaded(m_mainCardModels[i].MainCardDownloadURL);
            index = i;
            url= m_mainCardModels[i].MainCardDownloadImageURL;

            CardsItem item;

            // Creates a view only when the pool has no entry at position i yet; otherwise the
            // existing view is reused.
            if (allCardsItem.Count <= i)
            {

                item = Instantiate(cardsItemPrefab).GetComponent<CardsItem>();
                item.transform.SetParent(target);
                item.transform.localScale = Vector3.one;
                // Keeps the local x and y but resets z to 0, so the item sits in the grid's plane
                // after reparenting.
                item.transform.localPosition = new Vector3(item.transform.localPosition.x, item.transform.localPosition.y, 0);
                allCardsItem.Add(item);

            }
            else
            {
                item = allCardsItem[i];
            }

            // The image URL must be a key in UIManager._DicUIImagePath; the sprite is loaded from
            // the resource path it maps to.
            item.bg.sprite= Resources.Load<Sprite>(UIManager._DicUIImagePath[m_mainCardModels[i].MainCardDownloadImageURL]);
            item.index = i;
            // Exactly one of the two buttons is visible: download before the package exists, start
            // after.
            item.downLoadBtn.gameObject.SetActive(!isDownload);
            item.startBtn.gameObject.SetActive(isDownload);
            // The progress slider stays hidden until a progress notification for this card
            // arrives.
            item.sl.gameObject.SetActive(false);
            item.title.text = m_mainCardModels[i].MainCardName;
            if (isDownload)
            {
                item.bg.material = ui;
            }
            else
            {
                item.bg.material = hui;
            }

            Tools.Child(gameObject, "ScrollRect").GetComponent<CenterOnChild>().ImageList.Add(Tools.Child(item.gameObject, "CardsItemBG").GetComponent<Image>());

        }

        // Runs once after all images are added, so the scroll rect works on the full list.
        Tools.Child(gameObject, "ScrollRect").GetComponent<CenterOnChild>().UpdateScrollRect();
    }

    /// <summary>
    /// 下载按钮点击事件
    /// </summary>
    public void OnDownLoadBtnClick(int index)
    {
        // Stores the index for the confirm dialog in case WiFi is off.
        this.index = index;
        //检测网络
        if (NetWorkManager.IsWifi)
        {
            string savePath = Application.persistentDataPath + "/files/packages/" + m_mainCardModels[index].MainCardID + "/" + m_mainCardModels[index].MainCardID + ".zip";
            if (!IsInsidePackagesFolder(savePath))
            {
                return;
            }
            DownLoadManager.Instance.DownLoad(m_mainCardModels[index].MainCardDownloadURL,
                savePath,
                null,
                null,
               null, false, m_mainCardModels[index].MainCardID + "|" + m_mainCardModels[index].MainCardDownloadImageURL + "|" + m_mainCardModels[index].MainCardName, "package", null);

        }
        else
        {
            // Off WiFi, the download waits for the yesBtn handler in InitViewFun.
            nowifi.SetActive(true);

        }




    }

    /// <summary>
    /// 下载状态发生改变。滑动条改变
    /// </summary>
    /// <param name="downloadItemModel"></param>
    public void UpdateSliderValue(DownloadItemModel downloadItemModel)
    {
        for (int i = 0; i < allCardsItem.Count; i++)
        {
            // A view is updated only if it is enabled, its card's URL is still downloading, and
            // the notification is for that same URL.
            if (allCardsItem[i].enabled && DownLoadManager.Instance.IsDownloading(m_mainCardModels[i].MainCardDownloadURL) && downloadItemModel.DownloadUrl == m_mainCardModels[i].MainCardDownloadURL)
            {
                allCardsItem[i].sl.gameObject.SetActive(true);
                // Progress is a 0–100 percentage and is divided by 100 to fit the slider's range.
                allCardsItem[i].sl.value = downloadItemModel.DownloadProgressValue / 100;
                // Two decimals, so a progress of 37 shows as "37.00%".
                allCardsItem[i].downLoadNumber.text = string.Format("{0}%", downloadItemModel.DownloadProgressValue.ToString("F2"));
            }
        }
    }

    /// <summary>
    /// 场景点击开始按钮
    /// </summary>
    public void OnMainCardItemOpenButtonClick(int index)
    {

        // The global flag and the chosen model are set before the downloaded check, even when no
        // scene loads.
        GlobalManager.IsEnterARMain = true;
        MainCardModel gameModel = m_mainCardModels[index];
        string localPath;
        bool isDownload = DownLoadManager.Instance.IsDownloaded(gameModel.MainCardDownloadURL, out localPath);
        GlobalManager.EnterARMainObjectData = gameModel;
        if (isDownload)
        {
            Debug.Log("开始进入场景时间 " + Time.realtimeSinceStartup);
            // Stops all downloads before switching to the AR scene.
            DownLoadManager.Instance.StopAllDownLoad();
            // Not-downloaded cards fall through and nothing loads.
            SceneManager.Instance.LoadLevelLoadingAdditiveAsync("ARMain");

        }

    }


    /// <summary>
    /// 显示方法（被调用后，界面显示）
    /// </summary>
    public override void Display()
    {
        base.Display();
        //添加通知类观察者
        NotificationManager.Instance.AddObserver("MAIN_CARDS_MANAGER_COUNT_CHANGED", "MAIN_CARDS_MANAGER_FILTER", MAIN_CARDS_MANAGER_COUNT_CHANGED);
        NotificationManager.Instance.AddObserver("DOWN_LOAD_MANAGER_TASK_FINSH",
                    "DOWN_LOAD_MANAGER_FILTER",
                    DOWN_LOAD_MANAGER_TASK_FINSH);

        NotificationManager.Instance.AddObserver("DOWN_LOAD_MANAGER_TASK_SPEED_CHANGED",
                   "DOWN_LOAD_MANAGER_FILTER",
                   DOWN_LOAD_MANAGER_TASK_SPEED_CHANGED);
        // Runs on every display, so the catalogue is fetched again each time the panel is shown.
        LoadData();
    }
    #region 处理通知方法
    private void MAIN_CARDS_MANAGER_COUNT_CHANGED(object o)
    {
    }
    /// <summary>
    /// 处理DownLoadManager通知任务进度发生改变的方法
    /// </summary>
    /// <param name="obj">DownloadItemModel</param>
    private void DOWN_LOAD_MANAGER_TASK_SPEED_CHANGED(object obj)
    {
        // The payload must be a DownloadItemModel; the cast throws otherwise.
        DownloadItemModel downloadItemModel = (DownloadItemModel)obj;
        for (int i = 0; i < m_mainCardModels.Count; i++)
        {
            MainCardModel model = m_mainCardModels[i];
            if (model.MainCardDownloadURL.Equals(downloadItemModel.DownloadUrl))
            {
                // Stores progress on the model too, then refreshes the sliders and stops at the
                // first model with that URL.
                model.MainCardDownloadProgressValue = downloadItemModel.DownloadProgressValue;
                UpdateSliderValue(downloadItemModel);
                return;
            }
        }
    }
    /// <summary>
    /// DownLoadManager通知任务完成
    /// </summary>
    /// <param name="o">DownloadItemModel</param>
    private void DOWN_LOAD_MANAGER_TASK_FINSH(object o)
    {
        // Shows the overlay and starts the dot animation before extraction begins.
        SetZIPing(true);
        DownloadItemModel models = (DownloadItemModel)o;

        Log.I(models.FileSaveName);
        // Extracts the downloaded file, named by the task's FileSaveName.
        mangeZip.UnzipPackage(models.FileSaveName);
    }
    /// <summary>
    /// 解压进度回调
    /// </summary>
    /// <param name="pr"></param>
    void progressCallback(float pr)
    {
        Log.I(pr);
    }
    /// <summary>
    /// 解压完成回调
    /// </summary>
    void endCallback()
    {
    }
    float timers = 0;
    void Update()
    {
        if (isZiping)
        {
            // Adds one dot every half second while unzipping.
            timers += Time.deltaTime;
            if (timers >= 0.5)
            {
                dots += ".";
                timers = 0;
            }
            // At six dots the string is cleared in the same frame, so the label shows zero to five
            // dots and one cycle lasts three seconds.
            if (dots.Equals("......"))
            {
                dots = string.Empty;
            }
            Tools.Child(ZIPing.gameObject, "ZIPingText").GetComponent<Text>().text = zipings + dots;
        }
    }
    bool isZiping = false;

    /// <summary>
    /// Shows or hides the unzip overlay and turns the dot animation on or off with it.
    /// </summary>
    public void SetZIPing(bool bools)
    {
        ZIPing.SetActive(bools);
        isZiping = bools;
    }
    #endregion
    /// <summary>
    /// 隐藏方法
    /// </summary>
    public override void Hiding()
    {
        // Removes the observers added in Display so notifications stop once the panel is hidden.
        base.Hiding();
        //移除通知类观察者
        NotificationManager.Instance.RemoveObserver("MAIN_CARDS_MANAGER_COUNT_CHANGED", MAIN_CARDS_MANAGER_COUNT_CHANGED);
        NotificationManager.Instance.RemoveObserver("DOWN_LOAD_MANAGER_TASK_FINSH", DOWN_LOAD_MANAGER_TASK_FINSH);
        NotificationManager.Instance.RemoveObserver("DOWN_LOAD_MANAGER_TASK_SPEED_CHANGED", DOWN_LOAD_MANAGER_TASK_SPEED_CHANGED);
    }
}
