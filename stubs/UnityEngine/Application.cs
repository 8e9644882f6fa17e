// A plain stand-in for the Unity engine's player loop, clock and settings, which cannot run on these
// machines. The host calls Application.Frame once a frame and Application.NewScene to start afresh.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Application
    {
        public static int targetFrameRate = -1;
        public static bool isPlaying { get; private set; }

        /// <summary>
        /// One frame of that many seconds: Start once before a component's first Update, then
        /// FixedUpdate, the physics step, Update and the running coroutines.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            isPlaying = true;
            Time.frameCount++;
            Time.deltaTime = Time.unscaledDeltaTime = deltaTime;
            Time.time += deltaTime;
            Time.timeSinceLevelLoad += deltaTime;

            foreach (MonoBehaviour behaviour in Live().Where(b => !b.started))
            {
                behaviour.started = true;
                behaviour.Send("Start");
            }
            foreach (MonoBehaviour behaviour in Live()) behaviour.Send("FixedUpdate");
            Rigidbody2D.Step(deltaTime);
            foreach (MonoBehaviour behaviour in Live()) behaviour.Send("Update");
            foreach (MonoBehaviour behaviour in Live())
                behaviour.coroutines.RemoveAll(c => c.frame < Time.frameCount && !c.routine.MoveNext());
            Input.EndFrame();
        }

        /// <summary>Leaves play and empties the scene, as loading a new one does.</summary>
        public static void NewScene()
        {
            isPlaying = false;
            GameObject.all.Clear();
            MonoBehaviour.all.Clear();
            Collider2D.all.Clear();
            Rigidbody2D.all.Clear();
            Time.frameCount = 0;
            Time.time = Time.timeSinceLevelLoad = 0;
            Input.EndFrame();
            Input.held.Clear();
        }

        static List<MonoBehaviour> Live() => MonoBehaviour.all.Where(b => b.enabled && b.gameObject.inScene && b.gameObject.activeInHierarchy).ToList();
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
        internal static int frameCount;
    }

    public static class QualitySettings
    {
        public static int vSyncCount;
        public static string[] names = { "Default" };

        public static int GetQualityLevel() => 0;
    }

    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
    }
}
