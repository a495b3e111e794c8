/*
 * Relays the tracking state of one image target. It registers with the target's
 * TrackableBehaviour, and on every status change it recomputes IsFound and posts
 * MAIN_TRACKABLE_STATE_CHANGED. The payload is a dictionary holding the found flag, the tracker
 * name and this handler. It also listens for AR_MAIN_RESET_ALL_TRACKER_STATE, which hides its
 * model and re-posts the state of targets that are currently found, so listeners can rebuild after
 * a reset.
 */
using System.Collections.Generic;
using BlankFramework;
using UnityEngine;
using Vuforia;

namespace Assets.SelfCreated.Features.ARMain.Controller
{
    /// <summary>
    /// 跟踪器：识别状态改变时发出MAIN_TRACKABLE_STATE_CHANGED，重置时隐藏模型并重新发出识别状态
    /// </summary>
    public class MainTrackableEventHandler : MonoBehaviour, ITrackableEventHandler
    {
        public bool IsFound;
        private TrackableBehaviour _trackableBehaviour;
        private GameObject _model;

        public string TrackerName => _trackableBehaviour.TrackableName;

        void Awake()
        {
            // Needs a TrackableBehaviour and a "model" child on this object when Awake runs.
            _trackableBehaviour = GetComponent<TrackableBehaviour>();
            _model = Tools.Child(gameObject, "model");
            _trackableBehaviour.RegisterTrackableEventHandler(this);
            NotificationManager.Instance.AddObserver("AR_MAIN_RESET_ALL_TRACKER_STATE", "AR_MAIN_FILTER", AR_MAIN_RESET_ALL_TRACKER_STATE);
        }

        void OnDestroy()
        {
            // Unregistering stops reset notifications from reaching a destroyed component.
            NotificationManager.Instance.RemoveObserver("AR_MAIN_RESET_ALL_TRACKER_STATE", AR_MAIN_RESET_ALL_TRACKER_STATE);
        }

        public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus)
        {
            // Only these three statuses count as found, and any other status sets false.
            IsFound = newStatus == TrackableBehaviour.Status.DETECTED || newStatus == TrackableBehaviour.Status.TRACKED ||
                      newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED;
            PostTrackableState();
        }

        public void ShowMode(bool show)
        {
            _model.SetActive(show);
        }

        private void AR_MAIN_RESET_ALL_TRACKER_STATE(object o)
        {
            ShowMode(false);
            // Targets that are not found stay silent on reset, while found ones announce
            // themselves again.
            if (IsFound)
            {
                PostTrackableState();
            }
        }

        private void PostTrackableState()
        {
            Dictionary<string, object> trackerData = new Dictionary<string, object>
            {
                { "isFound", IsFound },
                { "trackername", TrackerName },
                { "object", this },
            };
            NotificationManager.Instance.PostNotification("MAIN_TRACKABLE_STATE_CHANGED", trackerData, "MAIN_TRACKABLE_FILTER");
        }
    }
}
