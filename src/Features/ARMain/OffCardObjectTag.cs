/*
 * Holds at most one off-card model object as its child. Each OffCard call destroys the current one
 * first, and passing true then creates a fresh empty object named after the handler's tracker.
 * Awake publishes the component through the static Instance field, so the most recently created
 * one wins.
 */
using UnityEngine;

namespace Assets.SelfCreated.Features.ARMain.Controller
{
    /// <summary>
    /// 脱卡：卡片丢失时在卡片之外显示它的模型
    /// </summary>
    public class OffCardObjectTag : MonoBehaviour
    {
        public static OffCardObjectTag Instance;
        private GameObject _offCardModel;

        void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// true：显示丢失卡片的模型；false：收起
        /// </summary>
        public void OffCard(bool isOffCard, MainTrackableEventHandler handler)
        {
            if (_offCardModel != null)
            {
                // Destroy takes effect at the end of the frame, and clearing the field drops the
                // reference immediately.
                Destroy(_offCardModel);
                _offCardModel = null;
            }
            if (isOffCard)
            {
                _offCardModel = new GameObject(handler.TrackerName + " model");
                _offCardModel.transform.SetParent(transform);
            }
        }
    }
}
