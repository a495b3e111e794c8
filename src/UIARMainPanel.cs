/*
 * Drives the AR main screen, switching between a normal view, an observation (real-scale) mode and
 * a garden mode by showing either the UIARMain or the UIARMain_DoSome view. Mode changes go out as
 * notifications on the AR_MAIN_FILTER filter, and Vuforia image targets get extended tracking or a
 * different simultaneous-target limit. While the panel is shown, Display and Hiding add and remove
 * two observers. Tracker events update the intro text and per-target display mode.
 * m_lastTrackerName links the tracker handler to the animation handler, and the off-card flags
 * decide whether observation mode may be entered. Photo capture closes the panel and reopens it
 * together with the share panel.
 */
using System;
using System.Collections.Generic;
using BlankFramework;
using Ft.SelfCreated.Utils;
using UIFW;
using Ft.SelfCreated.Plugins.PersonalCloudAlbum;
using Vuforia;
using Assets.SelfCreated.Features.ARMain.Controller;
using UnityEngine.UI;
using UnityEngine;

public class UIARMainPanel : BaseUIForms {

    /// <summary>
    /// Static, so the garden state is readable through the class without a panel reference; the
    /// tracker handler uses it to keep every found target shown.
    /// </summary>
    public static bool m_isGardenMode = false;

    private GameObject jieshaoImage;
    private GameObject promptImage;
    private Text contentText;
    private Button closeDoSomeBtn;

    private GameObject uIARMain_DoSome;
    private GameObject UIARMain;


    public bool m_isRealScaleMode;
    /// <summary>
    /// Filled by the screenshot event and handed to the share panel in FinishCallBack.
    /// </summary>
    private Texture2D m_resultPhotoGraphTexture2D;

    private bool m_isOffCard;
    /// <summary>
    /// Name of the target from the previous tracker event; null or empty means none is recorded,
    /// which lets the next event claim it.
    /// </summary>
    private string m_lastTrackerName;

    /// <summary>
    /// Cleared when the current target is lost in off-card mode; while false, the observation
    /// button only shows the prompt.
    /// </summary>
    private bool isCanLookMode = true;

    public override void Awake()
    {
        base.Awake();
        InitViewFun();
    }

    private void InitViewFun()
    {
        CurrentUIType.UIForms_Type = UIFormType.Normal;
        CurrentUIType.UIForms_ShowMode = UIFormShowMode.Normal;
        CurrentUIType.UIForms_LucencyType = UIFormLucencyType.Translucence;
        CurrentUIType.UI_AnimationType = UIAnimationType.Null;

        // The flag is written as true and then read back, so each Awake starts in off-card mode
        // with the persisted look-at flag cleared.
        Tools.WriteBool("GrowGorwGlobalIsOffCard",true);
        m_isOffCard = Tools.ReadBool("GrowGorwGlobalIsOffCard");
        Tools.WriteBool("GrowGorwGlobalIsLookAt", false); 

        m_lastTrackerName = string.Empty;


        promptImage = Tools.Child(gameObject, "UIARMainPrompt");
        // Only the exact language code "zh" gets the Chinese prompt; any other language gets the
        // English text.
        if (LanguagePackageManager.Instance.GetLanguage() == "zh")
        {
            Tools.Child(promptImage, "UIARMainPromptText").GetComponent<Text>().text = "现在正处于脱卡模式哦，请对准卡片扫描，再使用观察模式吧 ";
            Tools.Child(promptImage, "Text").GetComponent<Text>().text = "我知道了 ";
        }
        else
        {
            Tools.Child(promptImage, "UIARMainPromptText").GetComponent<Text>().text = "It is off the card mode, please use alignment card scanning, observation mode";
            Tools.Child(promptImage, "Text").GetComponent<Text>().text = "i know ";
        }

        jieshaoImage = Tools.Child(gameObject, "jieshaoImage");
        contentText = Tools.Child(jieshaoImage, "ContentText").GetComponent<Text>();


        uIARMain_DoSome = Tools.Child(gameObject, "UIARMain_DoSome");
        closeDoSomeBtn = Tools.Child(uIARMain_DoSome,"CloseDoSomeBtn").GetComponent<Button>();
        UIARMain = Tools.Child(gameObject, "UIARMain");

        BindingButtonEvent("UIARMainPromptButton", p =>
            {

                promptImage.SetActive(false);

                Debug.Log("点击了我知道了按钮");
            });

        BindingButtonEvent("CloseBtn", p =>
        {
            OnExitButtonClick();
            Debug.Log("点击了返回按钮");
        });

        BindingButtonEvent("HelpBtn", p =>
        {
            OnHelperButtonClick();
            Debug.Log("点击了帮助按钮");
        });

        BindingButtonEvent("ReSetBtn", p =>
        {
            OnResetScaleButtonClick();
            Debug.Log("点击了从新开始按钮");
        });

        BindingButtonEvent("GuanChaBtn", p =>
        {
            Debug.Log("点击了观察模式按钮");
            OnRealScaleButtonClick();

        });

        BindingButtonEvent("MMHuaYuanBtn", p =>
        {
            Debug.Log("点击了秘密花园按钮");

            OnGardenButtonClick();
        });

        // Both capture buttons, one in the main view and one in the mode view, run the same
        // capture path.
        BindingButtonEvent("PaiZhaoBtn", p =>
        {
            OnPhotoGraphButtonClick();
            Debug.Log("点击了拍照保存按钮");
        });

        BindingButtonEvent("DoSomePaiZhaoBtn", p =>
        {
            OnPhotoGraphButtonClick();
            Debug.Log("点击了拍照保存按钮");
        });

        BindingButtonEvent("CloseAudioBtn", p =>
        {
            Debug.Log("点击了关闭音效按钮");

            OnIntroducePanelAudioButtonClick();
        });
    }

    private void OnHelperButtonClick()
    {
    }

    private void OnExitButtonClick()
    {
        SceneManager.Instance.LoadLevel("Main");
    }

    private void OnResetScaleButtonClick()
    {
        // Sends a null payload; the garden exit handler also calls this after Vuforia is
        // reinitialised.
        NotificationManager.Instance.PostNotification("AR_MAIN_RESET_ALL_TRACKER_STATE", null, "AR_MAIN_FILTER");
    }

    private void OnRealScaleExitButtonClick()
    {
        // Reverses OnRealScaleButtonClick: extended tracking stops on each image target, the main
        // view returns, false is posted and the look-at flag is cleared.
        MusicManager.Instance.PlayIntroduce();


        m_isRealScaleMode = false;
        StateManager sm = TrackerManager.Instance.GetStateManager();
        IEnumerable<TrackableBehaviour> tbs = sm.GetTrackableBehaviours();
        using (IEnumerator<TrackableBehaviour> eum = tbs.GetEnumerator())
        {
            while (eum.MoveNext())
            {
                TrackableBehaviour tb = eum.Current;
                // Only image targets support extended tracking here; other trackable kinds are
                // skipped by the cast.
                ImageTargetBehaviour temp = tb as ImageTargetBehaviour;
                if (temp != null)
                {
                    temp.ImageTarget.StopExtendedTracking();
                    MusicManager.Instance.PlayIntroduce();


                }
            }
        }
        Log.I("退出观察模式");
        uIARMain_DoSome.SetActive(false);
        UIARMain.SetActive(true);
        NotificationManager.Instance.PostNotification("AR_MAIN_IS_REAL_SCALE_TRACKER_STATE", m_isRealScaleMode, "AR_MAIN_FILTER");
        Tools.WriteBool("GrowGorwGlobalIsLookAt", false); 
    }

    private void OnRealScaleButtonClick()
    {
        // Set false by the tracker handler when the target is lost in off-card mode, so
        // observation mode is refused and the prompt explains why.
        if (!isCanLookMode)
        {
            Log.I("托卡模式");
            promptImage.SetActive(true);
            return;
        }
        MusicManager.Instance.StopAll();


        m_isRealScaleMode = true;


        StateManager sm = TrackerManager.Instance.GetStateManager();
        IEnumerable<TrackableBehaviour> tbs = sm.GetTrackableBehaviours();
        using (IEnumerator<TrackableBehaviour> eum = tbs.GetEnumerator())
        {
            while (eum.MoveNext())
            {
                TrackableBehaviour tb = eum.Current;
                ImageTargetBehaviour temp = tb as ImageTargetBehaviour;
                if (temp != null)
                {
                    temp.ImageTarget.StartExtendedTracking();


                }
            }
        }
        NotificationManager.Instance.PostNotification("AR_MAIN_IS_REAL_SCALE_TRACKER_STATE", m_isRealScaleMode, "AR_MAIN_FILTER");

        if (m_isRealScaleMode)
        {
            uIARMain_DoSome.SetActive(true);
            UIARMain.SetActive(false);

            // The close button is shared by observation and garden modes, so old listeners are
            // removed before the exit handler for the current mode is attached.
            closeDoSomeBtn.onClick.RemoveAllListeners();
            closeDoSomeBtn.onClick.AddListener(OnRealScaleExitButtonClick);
           
        }

        // Written after the view swap and persists that observation mode is active.
        Tools.WriteBool("GrowGorwGlobalIsLookAt", true);
   
}

    private void OnGardenExitButtonClick()
    {


        m_isGardenMode = false;
        m_isOffCard = true;
        MusicManager.Instance.PlayIntroduce();

        // Vuforia is shut down, the simultaneous image-target limit is set back to 1, listeners
        // are told garden mode ended, and Vuforia starts again.
        VuforiaManager.Instance.Deinit();
        VuforiaUnity.SetHint(VuforiaUnity.VuforiaHint.HINT_MAX_SIMULTANEOUS_IMAGE_TARGETS, 1);
        NotificationManager.Instance.PostNotification("AR_MAIN_IS_GARDEN_TRACKER_STATE", false, "AR_MAIN_FILTER");
        VuforiaManager.Instance.Init();
        OnResetScaleButtonClick();


        Log.I("退出秘密花园");
        uIARMain_DoSome.SetActive(false);
        UIARMain.SetActive(true);
    }

    private void OnGardenButtonClick()
    {
        m_isGardenMode = true;
        m_isOffCard = false;
        MusicManager.Instance.StopAllAudioClip();

        VuforiaManager.Instance.Deinit();
        // Garden mode raises the limit to 5 targets tracked at once, set while Vuforia is
        // deinitialised and before it is restarted.
        VuforiaUnity.SetHint(VuforiaUnity.VuforiaHint.HINT_MAX_SIMULTANEOUS_IMAGE_TARGETS, 5);
        NotificationManager.Instance.PostNotification("AR_MAIN_IS_GARDEN_TRACKER_STATE", true, "AR_MAIN_FILTER");
        VuforiaManager.Instance.Init();


        uIARMain_DoSome.SetActive(true);
        UIARMain.SetActive(false);
        closeDoSomeBtn.onClick.RemoveAllListeners();
        // Rebinds the shared close button so it leaves garden mode instead of observation mode.
        closeDoSomeBtn.onClick.AddListener(OnGardenExitButtonClick);

    }

    /// <summary>
    /// The panel is closed before the capture, presumably so it does not appear in the screenshot.
    /// FinishCallBack shows it again.
    /// </summary>
    private void OnPhotoGraphButtonClick()
    {
        UIManager.GetInstance.CloseUIForms("UIARMainPanel");
        // The handler is removed before it is added, so repeated captures keep only one.
        BlankGalleryScreenshot.OnCaptureScreenshot -= BlankGalleryScreenshot_OnCaptureScreenshot;
        BlankGalleryScreenshot.OnCaptureScreenshot += BlankGalleryScreenshot_OnCaptureScreenshot;
        BlankGalleryScreenshot.Instance.SaveGalleryScreenshot(FinishCallBack);
    }

    private void BlankGalleryScreenshot_OnCaptureScreenshot(Texture2D obj)
    {
        m_resultPhotoGraphTexture2D = obj;
    }

    private void FinishCallBack(string filepath)
    {
        UIManager.GetInstance.ShowUIForms("UIARMainPanel");
        UIManager.GetInstance.ShowUIForms("UISharePanel");

        // Passes the saved file path and the last texture delivered by the capture event.
        DataCacheManager._uISharePanel.ARMainShareUIViewController(filepath, m_resultPhotoGraphTexture2D, null);
    }

    private void OnIntroducePanelAudioButtonClick()
    {
        MusicManager.Instance.StopAllAudioClip();
    }

    public override void Hiding()
    {
        base.Hiding();
        // Undoes Display: background music resumes and both observers are removed.
        MusicManager.Instance.PlayBackGround(Resources.Load<AudioClip>("Audios/backmusic"));
        NotificationManager.Instance.RemoveObserver("ANIMATION_PLAY_STATE_CHANGED", ANIMATION_PLAY_STATE_CHANGED);
        NotificationManager.Instance.RemoveObserver("MAIN_TRACKABLE_STATE_CHANGED", MAIN_TRACKABLE_STATE_CHANGED);
        Log.I("关闭");
    }

    private void MAIN_TRACKABLE_STATE_CHANGED(object obj)
    {
        // The payload must be a dictionary with isFound, trackername and object keys; isFound goes
        // through ToString so both a bool and its string form parse.
        Dictionary<string, object> trackerData = (Dictionary<string, object>)obj;
        bool isFound = bool.Parse(trackerData["isFound"].ToString());
        string trackerName = trackerData["trackername"].ToString();
        // A lost event clears the last name so the next check adopts this tracker as the current
        // one.
        if (!isFound)
        {
            m_lastTrackerName = null;
        }

        if (string.IsNullOrEmpty(m_lastTrackerName))
        {
            m_lastTrackerName = trackerName;
        }
        Debug.Log(trackerName + "     " + m_lastTrackerName);
        // Example: A is found first, so the last name becomes A and this branch runs; then B is
        // found while A is recorded, so the names differ and the else branches run instead.
        if (m_isOffCard && !m_isRealScaleMode && trackerName.Equals(m_lastTrackerName))
        {
            jieshaoImage.SetActive(true);
            MainTrackableEventHandler trackableHandler = (MainTrackableEventHandler)trackerData["object"];
            if (isFound)
            {
               
                OffCardObjectTag.Instance.OffCard(false,null);
                if (!m_isGardenMode)
                {
                    isCanLookMode = true;
                }
            }
            else
            {
                // On loss in off-card mode, the handler of the lost target goes to
                // OffCardObjectTag and observation is blocked outside garden mode.
                OffCardObjectTag.Instance.OffCard(true,trackableHandler);
                if (!m_isGardenMode)
                {
                    isCanLookMode = false;
                }
            }
        }
        else if (m_isGardenMode)
        {
            jieshaoImage.SetActive(false);
        }
        else
        {
            jieshaoImage.SetActive(true);
        }
        // The found target matching this event is shown with its first comment; all others are
        // hidden, but in garden mode any found target is shown again.
        StateManager sm = TrackerManager.Instance.GetStateManager();
        IEnumerable<TrackableBehaviour> tbs = sm.GetTrackableBehaviours();
        using (IEnumerator<TrackableBehaviour> eum = tbs.GetEnumerator())
        {
            while (eum.MoveNext())
            {
                TrackableBehaviour tb = eum.Current;
                MainTrackableEventHandler temp = tb.GetComponent<MainTrackableEventHandler>();
                if (temp != null)
                {
                    if (temp.IsFound && temp.TrackerName.Equals(trackerName))
                    {
                        Debug.Log("=====>" + temp.IsFound + "   " + temp.TrackerName + "    " + true);

                        OffCardObjectTag.Instance.OffCard(false, null);
                        temp.ShowMode(true);
                        ARMainInitTrackerDataHandler t = GameObject.FindObjectOfType<ARMainInitTrackerDataHandler>();
                        List<string> comments = t.GetCommentTexts(temp.TrackerName);

                        contentText.text = comments[0];
                    }
                    else
                    {
                        Debug.Log("=====>" + temp.IsFound + "   " + temp.TrackerName + "    " + false);
                        temp.ShowMode(false);
                        if (m_isGardenMode && temp.IsFound)
                        {
                            temp.ShowMode(true);
                        }
                    }
                }
            }


        }
        // Recorded last so ANIMATION_PLAY_STATE_CHANGED can filter its events by this name.
        m_lastTrackerName = trackerName;
    }


    private void ANIMATION_PLAY_STATE_CHANGED(object o)
    {
        Dictionary<string, object> trackerData = (Dictionary<string, object>)o;
        string trackerName = trackerData["trackername"].ToString();
        Debug.Log("ANIMATION_PLAY_STATE_CHANGED   " + m_lastTrackerName + "   " + trackerName);
        // Text changes only for the last tracked target, or for any target when none is recorded.
        if (string.IsNullOrEmpty(m_lastTrackerName) || m_lastTrackerName.Equals(trackerName))
        {
            int state = Convert.ToInt32(trackerData["state"].ToString());
            ARMainInitTrackerDataHandler t = GameObject.FindObjectOfType<ARMainInitTrackerDataHandler>();
            List<string> comments = t.GetCommentTexts(trackerData["trackername"].ToString());

            // The state maps to comments with an offset of two: state 2 shows comments[0] and
            // state 3 shows comments[1].
            contentText.text = comments[state - 2];
            
        }
    }

    public override void Display()
    {
        base.Display();
        // The intro image stays hidden until the first tracker event decides whether to show it.
        jieshaoImage.SetActive(false);
        MusicManager.Instance.StopBackGround();
        NotificationManager.Instance.AddObserver("ANIMATION_PLAY_STATE_CHANGED", "ANIMATION_PLAY_STATE_FILTER",
                                                 ANIMATION_PLAY_STATE_CHANGED);
        NotificationManager.Instance.AddObserver("MAIN_TRACKABLE_STATE_CHANGED", "MAIN_TRACKABLE_FILTER", MAIN_TRACKABLE_STATE_CHANGED);
        Log.I("打开");

    }
}
