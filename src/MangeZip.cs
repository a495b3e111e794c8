/*
 * Extracts a card package zip into its own folder on a worker task. A coroutine waits for it and
 * then updates the game panel on the main thread.
 */
using System.Collections;
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;
using BlankFramework;
using UnityEngine;

/// <summary>
/// 解压卡片包
/// </summary>
public class MangeZip : MonoBehaviour
{
    /// <summary>
    /// 解压到压缩包所在文件夹，完成后隐藏解压提示并刷新卡片列表
    /// </summary>
    public void UnzipPackage(string zipPath)
    {
        StartCoroutine(Unzip(zipPath));
    }

    private IEnumerator Unzip(string zipPath)
    {
        // Passing true overwrites files that already exist in the target folder.
        Task task = Task.Run(() => ZipFile.ExtractToDirectory(zipPath, Path.GetDirectoryName(zipPath), true));
        while (!task.IsCompleted)
        {
            yield return null;
        }
        Log.I("解压完成 " + zipPath);
        DataCacheManager._uIGamePanel.SetZIPing(false);
        DataCacheManager._uIGamePanel.UpdateCardsInfo();
    }
}
