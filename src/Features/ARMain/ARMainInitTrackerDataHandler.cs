/*
 * Builds the AR scene's image targets for the card package the user entered. It reads
 * trackers.json from that package's folder. For each entry it creates a child object named after
 * the tracker, holding an ImageTargetBehaviour, an inactive "model" child and a
 * MainTrackableEventHandler. Each tracker's comment strings are kept for later lookup by name.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.SelfCreated.Utility;
using TinyJson;
using UnityEngine;
using Vuforia;

namespace Assets.SelfCreated.Features.ARMain.Controller
{
    /// <summary>
    /// 读取所进入卡片包的trackers.json，为每一项建立识别图跟踪器与模型
    /// </summary>
    public class ARMainInitTrackerDataHandler : MonoBehaviour
    {
        private readonly Dictionary<string, List<string>> _commentTexts = new Dictionary<string, List<string>>();

        void Awake()
        {
            string packagePath = Path.Combine(Application.persistentDataPath, "files/packages", GlobalManager.EnterARMainObjectData.MainCardID);
            // The file's top level must be an array, and each element needs "name" and "comments"
            // entries.
            foreach (Node tracker in (List<Node>)Parser.Instance.Load(File.ReadAllText(Path.Combine(packagePath, "trackers.json"))))
            {
                string trackerName = tracker["name"];
                // A repeated tracker name overwrites the earlier comment list.
                _commentTexts[trackerName] = ((List<Node>)tracker["comments"]).Select(c => (string)c).ToList();
                GameObject target = new GameObject(trackerName);
                target.transform.SetParent(transform);
                target.AddComponent<ImageTargetBehaviour>().TrackableName = trackerName;
                // The model child and the ImageTargetBehaviour must exist before the handler is
                // added, because the handler's Awake looks up both at that moment.
                GameObject model = new GameObject("model");
                model.transform.SetParent(target.transform);
                model.SetActive(false);
                target.AddComponent<MainTrackableEventHandler>();
            }
        }

        public List<string> GetCommentTexts(string trackerName)
        {
            // An unknown tracker name throws KeyNotFoundException.
            return _commentTexts[trackerName];
        }
    }
}
