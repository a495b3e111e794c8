// Stand-in for Vuforia (a device, not rebuilt). The camera is told what it sees by See (the
// player's track command): a card that comes into view is tracked while fewer than the hint's
// number are; one that leaves stays EXTENDED_TRACKED when extended tracking is on, else NOT_FOUND.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Vuforia
{
    public interface ITrackableEventHandler
    {
        void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
    }

    public class TrackableBehaviour : MonoBehaviour
    {
        public enum Status
        {
            NOT_FOUND,
            DETECTED,
            TRACKED,
            EXTENDED_TRACKED,
        }

        readonly List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler>();

        public string TrackableName { get; set; }
        public Status CurrentStatus { get; private set; }

        public void RegisterTrackableEventHandler(ITrackableEventHandler handler) => handlers.Add(handler);

        internal void SetStatus(Status status)
        {
            Status previous = CurrentStatus;
            CurrentStatus = status;
            if (previous != status)
            {
                handlers.ToList().ForEach(h => h.OnTrackableStateChanged(previous, status));
            }
        }
    }

    public class ImageTarget
    {
        readonly TrackableBehaviour owner;
        internal bool extended;

        internal ImageTarget(TrackableBehaviour owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// Always succeeds and only sets a flag that See reads when a card leaves view.
        /// </summary>
        public bool StartExtendedTracking() => extended = true;

        public bool StopExtendedTracking()
        {
            extended = false;
            if (owner.CurrentStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
            {
                owner.SetStatus(TrackableBehaviour.Status.NOT_FOUND);
            }
            return true;
        }
    }

    public class ImageTargetBehaviour : TrackableBehaviour
    {
        public ImageTargetBehaviour()
        {
            ImageTarget = new ImageTarget(this);
        }

        public ImageTarget ImageTarget { get; }
    }

    public class StateManager
    {
        public IEnumerable<TrackableBehaviour> GetTrackableBehaviours() => Object.FindObjectsOfType<TrackableBehaviour>();
    }

    public class TrackerManager
    {
        public static readonly TrackerManager Instance = new TrackerManager();
        readonly StateManager stateManager = new StateManager();

        public StateManager GetStateManager() => stateManager;
    }

    public static class VuforiaUnity
    {
        internal static int maxImageTargets = 1;

        public enum VuforiaHint
        {
            HINT_MAX_SIMULTANEOUS_IMAGE_TARGETS,
        }

        /// <summary>
        /// Stores the value whatever the hint and always reports success; maxTracked picks it up
        /// only on the next Init.
        /// </summary>
        public static bool SetHint(VuforiaHint hint, int value)
        {
            maxImageTargets = value;
            return true;
        }
    }

    public class VuforiaManager
    {
        public static readonly VuforiaManager Instance = new VuforiaManager();
        readonly List<string> inView = new List<string>();
        int maxTracked = 1;
        bool running = true;

        public bool Init()
        {
            maxTracked = VuforiaUnity.maxImageTargets;
            running = true;
            Track();
            return true;
        }

        public void Deinit()
        {
            running = false;
            foreach (TrackableBehaviour tb in Targets())
            {
                tb.SetStatus(TrackableBehaviour.Status.NOT_FOUND);
            }
        }

        /// <summary>The camera's stand-in: a card comes into view or leaves it.</summary>
        public void See(string trackableName, bool found)
        {
            inView.Remove(trackableName);
            if (found)
            {
                inView.Add(trackableName);
            }
            else
            {
                foreach (ImageTargetBehaviour tb in Targets().OfType<ImageTargetBehaviour>().Where(t => t.TrackableName == trackableName))
                {
                    tb.SetStatus(tb.ImageTarget.extended ? TrackableBehaviour.Status.EXTENDED_TRACKED : TrackableBehaviour.Status.NOT_FOUND);
                }
            }
            Track();
        }

        static TrackableBehaviour[] Targets() => TrackerManager.Instance.GetStateManager().GetTrackableBehaviours().ToArray();

        void Track()
        {
            if (!running)
            {
                return;
            }
            TrackableBehaviour[] targets = Targets();
            foreach (string name in inView)
            {
                foreach (TrackableBehaviour tb in targets.Where(t => t.TrackableName == name && t.CurrentStatus != TrackableBehaviour.Status.TRACKED))
                {
                    if (targets.Count(t => t.CurrentStatus == TrackableBehaviour.Status.TRACKED) < maxTracked)
                    {
                        tb.SetStatus(TrackableBehaviour.Status.TRACKED);
                    }
                }
            }
        }
    }
}
