/*
 * One card in the card list. On Awake it finds its child widgets by name and forwards download and
 * start clicks to the game panel with this item's index.
 */
using BlankFramework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 卡片列表中的一项
/// </summary>
public class CardsItem : MonoBehaviour
{
    public Image bg;
    public Text title;
    public Button downLoadBtn;
    public Button startBtn;
    public Slider sl;
    public Text downLoadNumber;
    public int index;

    void Awake()
    {
        bg = Tools.Child(gameObject, "CardsItemBG").GetComponent<Image>();
        title = Tools.Child(gameObject, "titel").GetComponent<Text>();
        downLoadBtn = Tools.Child(gameObject, "DownLoadBtn").GetComponent<Button>();
        startBtn = Tools.Child(gameObject, "StartBtn").GetComponent<Button>();
        sl = Tools.Child(gameObject, "Slider").GetComponent<Slider>();
        downLoadNumber = Tools.Child(gameObject, "DownLoadNumber").GetComponent<Text>();
        // The lambdas read index when the click happens, so a value assigned after Awake is the
        // one passed. The game panel must already be assigned by then.
        downLoadBtn.onClick.AddListener(() => DataCacheManager._uIGamePanel.OnDownLoadBtnClick(index));
        startBtn.onClick.AddListener(() => DataCacheManager._uIGamePanel.OnMainCardItemOpenButtonClick(index));
    }
}
