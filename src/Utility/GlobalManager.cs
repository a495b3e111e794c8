/*
 * Static fields that keep a flag and a MainCardModel across scene loads.
 */
using Assets.SelfCreated.Features.MainCards.Models;

namespace Assets.SelfCreated.Utility
{
    /// <summary>
    /// 全局数据
    /// </summary>
    public static class GlobalManager
    {
        public static bool IsEnterARMain;
        /// <summary>
        /// 进入AR场景的卡片
        /// </summary>
        public static MainCardModel EnterARMainObjectData;
    }
}
