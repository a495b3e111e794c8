// Stand-in for the Unity engine's frame loop: Start and Update on active behaviours, coroutines
// (null, WaitForSeconds, WaitForEndOfFrame, AsyncOperation) and the pending scene loads.
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public object wait;
            public float until;
            public int frame;
        }

        static readonly List<Routine> routines = new List<Routine>();
        static int frameCount;

        /// <summary>Runs one frame of the given length in game time.</summary>
        public static void Frame(float deltaTime)
        {
            frameCount++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            SceneManagement.SceneManager.Apply();
            List<MonoBehaviour> behaviours = GameObject.all.Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour m in behaviours.Where(m => m.enabled && !m.started))
            {
                m.started = true;
                m.Send("Start");
            }
            // Only Start and Update are sent, so Unity's LateUpdate and FixedUpdate have no
            // counterpart here.
            foreach (MonoBehaviour m in behaviours.Where(m => m.enabled && m.gameObject.activeInHierarchy))
            {
                m.Send("Update");
            }
            ResumeReady(false);
            ResumeReady(true);
        }

        static void ResumeReady(bool endOfFrame)
        {
            foreach (Routine r in routines.ToList())
            {
                bool ready = r.wait switch
                {
                    WaitForEndOfFrame => endOfFrame,
                    WaitForSeconds => Time.time >= r.until - 0.0001f,
                    AsyncOperation op => op.isDone,
                    _ => r.frame < frameCount,
                };
                // Unity stops a coroutine when its object is destroyed or made inactive.
                bool alive = r.owner.gameObject.activeInHierarchy;
                if (!alive || ready)
                {
                    routines.Remove(r);
                }
                if (alive && ready)
                {
                    Resume(r);
                }
            }
        }

        internal static void Resume(Routine r)
        {
            try
            {
                if (!r.body.MoveNext())
                {
                    return;
                }
            }
            catch (System.Exception e)
            {
                Debug.Log(e);
                return;
            }
            r.wait = r.body.Current;
            r.frame = frameCount;
            r.until = Time.time + (r.wait as WaitForSeconds)?.seconds ?? 0;
            routines.Add(r);
        }
    }

    public static class Time
    {
        static readonly Stopwatch clock = Stopwatch.StartNew();
        /// <summary>
        /// deltaTime and time are settable fields here but read-only in Unity.
        /// </summary>
        public static float deltaTime;
        public static float time;
        public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        internal float at;
        public bool isDone { get; internal set; }
    }
}
