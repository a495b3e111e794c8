/*
 * Saves a screenshot as a timestamped PNG in persistentDataPath/album and passes the file path to
 * the caller's callback. The capture waits for the end of the frame, creates a screen-sized
 * texture, and gives it to OnCaptureScreenshot subscribers before encoding. Any pixels they write
 * are what gets saved.
 */
using System;
using System.Collections;
using System.IO;
using BlankFramework;
using UnityEngine;

namespace Ft.SelfCreated.Plugins.PersonalCloudAlbum
{
    /// <summary>
    /// 截屏：帧结束时截取屏幕，保存为PNG到相册文件夹
    /// </summary>
    public class BlankGalleryScreenshot : MonoSingleton<BlankGalleryScreenshot>
    {
        public static event Action<Texture2D> OnCaptureScreenshot;

        public void SaveGalleryScreenshot(Action<string> finishCallBack)
        {
            StartCoroutine(CaptureScreenshot(finishCallBack));
        }

        private IEnumerator CaptureScreenshot(Action<string> finishCallBack)
        {
            yield return new WaitForEndOfFrame();
            Texture2D texture = new Texture2D(Screen.width, Screen.height);
            OnCaptureScreenshot?.Invoke(texture);
            // CreateDirectory also succeeds when the folder already exists and returns its full
            // path.
            string album = Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "album")).FullName;
            // The name has millisecond resolution, with 17 digits from yyyyMMddHHmmssfff.
            string filepath = Path.Combine(album, DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".png");
            File.WriteAllBytes(filepath, texture.EncodeToPNG());
            finishCallBack(filepath);
        }
    }
}
