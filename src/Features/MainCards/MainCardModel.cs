/*
 * Card data read from one node of a card-list JSON. JsonToModelString copies four string fields
 * and returns the same instance, so it can be chained after new. Progress is not read from the
 * node.
 */
using TinyJson;

namespace Assets.SelfCreated.Features.MainCards.Models
{
    /// <summary>
    /// 卡片
    /// </summary>
    public class MainCardModel
    {
        public string MainCardID;
        public string MainCardName;
        public string MainCardDownloadURL;
        public string MainCardDownloadImageURL;
        public float MainCardDownloadProgressValue;

        /// <summary>
        /// 用卡片列表中的一项填充
        /// </summary>
        public MainCardModel JsonToModelString(Node node)
        {
            MainCardID = node["MainCardID"];
            MainCardName = node["MainCardName"];
            MainCardDownloadURL = node["MainCardDownloadURL"];
            MainCardDownloadImageURL = node["MainCardDownloadImageURL"];
            return this;
        }
    }
}
