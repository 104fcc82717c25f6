// Stand-in for Unity's player loop, Time, Input and coroutines: not Unity's code. The host runs
// the frames and sets the mouse; a frame sends the mouse messages, then runs Start, Update,
// coroutines and LateUpdate in DefaultExecutionOrder, and destroys what was marked.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    /// <summary>
    /// The mouse as the host sets it before each frame.
    /// </summary>
    public static class Input
    {
        public static Vector3 mousePosition { get; set; }
        public static Vector2 mouseScrollDelta { get; set; }
        public static bool mouseButtonHeld { get; set; }
        internal static bool heldLastFrame;

        /// <summary>
        /// This stub only knows button 0, so any other index gives false, unlike Unity, which also
        /// reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && mouseButtonHeld;
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseButtonHeld && !heldLastFrame;
        public static bool GetMouseButtonUp(int button) => button == 0 && !mouseButtonHeld && heldLastFrame;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class PlayerLoop
    {
        private class Coroutine
        {
            public MonoBehaviour owner;
            public IEnumerator routine;
            public int frame;
            public float resumeAt;
        }

        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static Collider2D hovered;
        private static readonly Dictionary<System.Type, int> executionOrders = new Dictionary<System.Type, int>();

        public static void RunFrame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Time.frameCount++;

            SendMouseMessages();
            foreach (var behaviour in LiveBehaviours().Where(b => !b.started))
            {
                behaviour.started = true;
                MonoBehaviour.SendMessage(behaviour, "Start");
            }
            foreach (var behaviour in LiveBehaviours().Where(b => b.started))
            {
                MonoBehaviour.SendMessage(behaviour, "Update");
            }
            foreach (var coroutine in coroutines.ToArray())
            {
                if (coroutine.owner == null || !coroutine.owner.gameObject.activeInHierarchy)
                {
                    coroutines.Remove(coroutine);
                }
                else if (coroutine.frame < Time.frameCount && Time.time >= coroutine.resumeAt)
                {
                    coroutines.Remove(coroutine);
                    Resume(coroutine);
                }
            }
            foreach (var behaviour in LiveBehaviours().Where(b => b.started))
            {
                MonoBehaviour.SendMessage(behaviour, "LateUpdate");
            }

            while (Object.pendingDestroy.Count > 0)
            {
                var obj = Object.pendingDestroy[0];
                Object.pendingDestroy.RemoveAt(0);
                Object.DestroyNow(obj);
            }
            Input.heldLastFrame = Input.mouseButtonHeld;
            Input.mouseScrollDelta = Vector2.zero;
        }

        /// <summary>
        /// Destroys every object at once and sets time and input back, for a new scene.
        /// </summary>
        public static void Reset()
        {
            foreach (var gameObject in Object.gameObjects.ToArray())
            {
                Object.DestroyNow(gameObject);
            }
            Object.pendingDestroy.Clear();
            coroutines.Clear();
            hovered = null;
            Time.time = 0;
            Time.frameCount = 0;
            Input.mousePosition = Vector3.zero;
            Input.mouseButtonHeld = Input.heldLastFrame = false;
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Resume(new Coroutine { owner = owner, routine = routine });
        }

        private static void Resume(Coroutine coroutine)
        {
            if (!coroutine.routine.MoveNext())
            {
                return;
            }
            coroutine.frame = Time.frameCount;
            // This stub resumes any yielded value other than WaitForSeconds on the next frame,
            // including a nested routine or WaitForEndOfFrame. Unity waits for the nested routine,
            // or for the end of the current frame.
            coroutine.resumeAt = coroutine.routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
            coroutines.Add(coroutine);
        }

        private static IEnumerable<MonoBehaviour> LiveBehaviours()
        {
            return Object.allComponents.OfType<MonoBehaviour>()
                .OrderBy(b => ExecutionOrder(b.GetType()))
                .ToArray()
                .Where(b => !b.destroyed && b.enabled && b.awoken && b.gameObject.activeInHierarchy);
        }

        private static int ExecutionOrder(System.Type type)
        {
            if (!executionOrders.TryGetValue(type, out int order))
            {
                order = executionOrders[type] = type.GetCustomAttribute<DefaultExecutionOrder>()?.order ?? 0;
            }
            return order;
        }

        /// <summary>
        /// The enabled collider under the mouse, nearest the camera, gets OnMouseEnter and
        /// OnMouseDown; the one it replaces gets OnMouseExit.
        /// </summary>
        private static void SendMouseMessages()
        {
            Camera camera = Camera.main;
            if (camera == null)
            {
                return;
            }
            Vector2 point = camera.ScreenToWorldPoint(Input.mousePosition);
            Collider2D hit = Object.FindObjectsOfType<Collider2D>()
                .Where(c => c.enabled && c.OverlapPoint(point))
                .OrderBy(c => c.transform.position.z)
                .FirstOrDefault();
            // This stub sends only OnMouseEnter, OnMouseExit and OnMouseDown, unlike Unity, which
            // also sends OnMouseOver, OnMouseDrag and OnMouseUp.
            if (hit != hovered)
            {
                Collider2D left = hovered;
                hovered = hit;
                Send(left, "OnMouseExit");
                Send(hit, "OnMouseEnter");
            }
            if (Input.GetMouseButtonDown(0))
            {
                Send(hit, "OnMouseDown");
            }
        }

        private static void Send(Collider2D collider, string message)
        {
            if (collider != null)
            {
                foreach (var behaviour in collider.gameObject.components.OfType<MonoBehaviour>().ToArray())
                {
                    MonoBehaviour.SendMessage(behaviour, message);
                }
            }
        }
    }
}
