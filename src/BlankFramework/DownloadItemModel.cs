namespace BlankFramework
{
    /// <summary>
    /// 下载任务
    /// </summary>
    public class DownloadItemModel
    {
        public string DownloadUrl;
        /// <summary>
        /// 保存路径
        /// </summary>
        public string FileSaveName;
        public string Data;
        public string Tag;
        /// <summary>
        /// 进度 0..100
        /// </summary>
        public float DownloadProgressValue;
        public bool IsDownloadFinsh;
    }
}
