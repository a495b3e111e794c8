/*
 * Downloads URLs to local files over HTTP while keeping a task list that is saved to disk.
 * DownLoad records and saves a task, then starts a coroutine that drives an async fetch. The fetch
 * writes the file and updates the model's progress, and the coroutine polls that value each frame,
 * posting a notification whenever it changes. On success the task is flagged finished and saved,
 * and a finish notification is posted. On failure or cancel only a log line is written, and the
 * task stays unfinished in the list. The in-flight dictionary, keyed by URL, supports the status
 * checks and cancellation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace BlankFramework
{
    /// <summary>
    /// 下载管理：下载到保存路径，通过DOWN_LOAD_MANAGER_FILTER通知进度与完成，任务在重启后保留
    /// </summary>
    public class DownLoadManager : MonoSingleton<DownLoadManager>
    {
        /// <summary>
        /// One client is shared by every download.
        /// </summary>
        private static readonly HttpClient _client = new HttpClient();
        /// <summary>
        /// Holds finished and unfinished tasks alike. The Tasks property loads it from the
        /// "downloads" file on first access.
        /// </summary>
        private List<DownloadItemModel> _tasks;
        /// <summary>
        /// Maps a URL to its cancellation source while that download runs. An entry lives from
        /// DownLoad until the coroutine ends or Remove takes it out.
        /// </summary>
        private readonly Dictionary<string, CancellationTokenSource> _downloading = new Dictionary<string, CancellationTokenSource>();

        private List<DownloadItemModel> Tasks => _tasks ??= DataCacheManager.Instance.ReadList<DownloadItemModel>("downloads");

        /// <summary>
        /// 开始下载；进度与完成只通过通知告知，面板传null与false的参数不使用
        /// </summary>
        public void DownLoad(string url, string savePath, BlankActionForString successCallBack, BlankActionForString errorCallBack,
            BlankActionForString progressCallBack, bool isAsset, string data, string tag, object userData)
        {
            // A second request for a URL that is already running is ignored, so at most one fetch
            // per URL runs.
            if (IsDownloading(url))
            {
                return;
            }
            // Drops any earlier task for the same URL, finished or not, so this method never
            // leaves two entries for one URL.
            Tasks.RemoveAll(t => t.DownloadUrl == url);
            DownloadItemModel model = new DownloadItemModel { DownloadUrl = url, FileSaveName = savePath, Data = data, Tag = tag };
            Tasks.Add(model);
            // Saving before the fetch starts keeps the task in the file even if the download never
            // finishes.
            Save();
            _downloading[url] = new CancellationTokenSource();
            StartCoroutine(Downloading(model, _downloading[url].Token));
        }

        private IEnumerator Downloading(DownloadItemModel model, CancellationToken token)
        {
            Task task = Fetch(model, token);
            // -1 differs from every real progress value (0..100), so the first poll always posts.
            float posted = -1;
            while (!task.IsCompleted)
            {
                // Posts at most once per frame, and only when the value has moved. For example,
                // readings of 12.5, 12.5 and 30 post twice.
                if (model.DownloadProgressValue != posted)
                {
                    posted = model.DownloadProgressValue;
                    Post("DOWN_LOAD_MANAGER_TASK_SPEED_CHANGED", model);
                }
                yield return null;
            }
            // Faulted and canceled tasks both end here. A canceled task has no Exception, which is
            // why the message access is null-conditional. The model is not marked finished.
            if (!task.IsCompletedSuccessfully)
            {
                Log.I(model.DownloadUrl + " " + task.Exception?.InnerException?.Message);
                _downloading.Remove(model.DownloadUrl);
                yield break;
            }
            // Posts the final value, because the last change may have happened after the last
            // poll.
            Post("DOWN_LOAD_MANAGER_TASK_SPEED_CHANGED", model);
            // By the time the finish notification goes out, IsDownloading is false and
            // IsDownloaded is true for this URL.
            _downloading.Remove(model.DownloadUrl);
            model.IsDownloadFinsh = true;
            Save();
            Post("DOWN_LOAD_MANAGER_TASK_FINSH", model);
        }

        /// <summary>
        /// Reads headers first (ResponseHeadersRead), so the body streams in 4096-byte chunks
        /// instead of being buffered whole. Any exception, including cancellation through the
        /// token, faults or cancels the returned task.
        /// </summary>
        private static async Task Fetch(DownloadItemModel model, CancellationToken token)
        {
            using HttpResponseMessage response = await _client.GetAsync(model.DownloadUrl, HttpCompletionOption.ResponseHeadersRead, token);
            // A non-success HTTP status throws here, so the coroutine takes the failure path.
            response.EnsureSuccessStatusCode();
            // With no Content-Length the length is 0, and progress stays 0 until it is set to 100
            // at the end.
            long length = response.Content.Headers.ContentLength ?? 0;
            // Creates the target folder first. File.Create then replaces any existing file at
            // FileSaveName.
            Directory.CreateDirectory(Path.GetDirectoryName(model.FileSaveName));
            using Stream input = await response.Content.ReadAsStreamAsync(token);
            using FileStream output = File.Create(model.FileSaveName);
            byte[] buffer = new byte[4096];
            long done = 0;
            int read;
            while ((read = await input.ReadAsync(buffer, token)) > 0)
            {
                await output.WriteAsync(buffer.AsMemory(0, read), token);
                done += read;
                // Percent of bytes received. For example, 2048 of 8192 bytes gives 25.
                model.DownloadProgressValue = length > 0 ? done * 100f / length : 0;
            }
            model.DownloadProgressValue = 100;
        }

        public bool IsDownloaded(string url)
        {
            return IsDownloaded(url, out _);
        }

        public bool IsDownloaded(string url, out string localPath)
        {
            // Only finished tasks count, so a URL that is still downloading returns false with a
            // null path.
            DownloadItemModel model = Tasks.Find(t => t.DownloadUrl == url && t.IsDownloadFinsh);
            localPath = model?.FileSaveName;
            return model != null;
        }

        public bool IsDownloading(string url)
        {
            return _downloading.ContainsKey(url);
        }

        public List<DownloadItemModel> GetAllDownloadTaskList()
        {
            // Returns a copy of the list, so callers can enumerate it while tasks change. The
            // items are the same model objects, so their live progress is visible.
            return new List<DownloadItemModel>(Tasks);
        }

        /// <summary>
        /// 删除任务以及它的文件夹
        /// </summary>
        public void Remove(string url)
        {
            DownloadItemModel model = Tasks.Find(t => t.DownloadUrl == url);
            if (model == null)
            {
                return;
            }
            // Cancelling makes the running fetch end as canceled, and the coroutine then stops
            // without marking the task finished.
            if (_downloading.Remove(url, out CancellationTokenSource cancel))
            {
                cancel.Cancel();
            }
            Tasks.Remove(model);
            Save();
            // Deletes the whole folder that holds the saved file, not just the file, so anything
            // else in that folder goes too.
            string folder = Path.GetDirectoryName(model.FileSaveName);
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
        }

        public void StopAllDownLoad()
        {
            // Entries stay in the dictionary until each coroutine sees its task complete and
            // removes its own entry. The tasks remain unfinished in the saved list.
            foreach (CancellationTokenSource cancel in _downloading.Values)
            {
                cancel.Cancel();
            }
        }

        private void Save()
        {
            // Rewrites the whole list on every save.
            DataCacheManager.Instance.SaveList(Tasks, "downloads");
        }

        private static void Post(string name, DownloadItemModel model)
        {
            // Every download notification uses this filter, with the model as its payload.
            // Observers must register with both the event name and this filter.
            NotificationManager.Instance.PostNotification(name, model, "DOWN_LOAD_MANAGER_FILTER");
        }
    }
}
