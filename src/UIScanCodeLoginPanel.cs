/*
 * Shows the device camera's live picture on this object's RawImage once OpenCamera is called;
 * CloseBtn stops the camera and hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 扫码界面：打开摄像头
/// </summary>
public class UIScanCodeLoginPanel : MonoBehaviour
{
    private WebCamTexture _webCamTexture;

    void Awake()
    {
        Tools.Child(gameObject, "CloseBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            _webCamTexture.Stop();
            gameObject.SetActive(false);
        });
    }

    public void OpenCamera()
    {
        _webCamTexture = new WebCamTexture();
        GetComponent<RawImage>().texture = _webCamTexture;
        _webCamTexture.Play();
    }
}
