// Stand-in for Unity's built-in components and services that the game's scripts use (Camera,
// Animator, Collider2D, SpriteRenderer, Sprite, Material, Debug, JsonUtility and the script
// attributes): not Unity's code. Nothing is drawn; each keeps the state that the scripts read.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// An orthographic camera over a screen of a fixed pixel size.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public int pixelWidth => 1920;
        public int pixelHeight => 1080;
        public float aspect => (float)pixelWidth / pixelHeight;

        /// <summary>
        /// The first enabled camera on an active object.
        /// </summary>
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled);

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 centre = transform.position;
            return new Vector3(centre.x + (position.x / pixelWidth - 0.5f) * 2 * orthographicSize * aspect,
                               centre.y + (position.y / pixelHeight - 0.5f) * 2 * orthographicSize,
                               centre.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 centre = transform.position;
            return new Vector3(((position.x - centre.x) / (2 * orthographicSize * aspect) + 0.5f) * pixelWidth,
                               ((position.y - centre.y) / (2 * orthographicSize) + 0.5f) * pixelHeight,
                               position.z - centre.z);
        }
    }

    /// <summary>
    /// Keeps its parameters; a trigger reads as a bool until it is reset. Plays no clips.
    /// </summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out bool value) && value;
        public void SetTrigger(string name) => parameters[name] = true;
        public void ResetTrigger(string name) => parameters[name] = false;
    }

    public abstract class Collider2D : Behaviour
    {
        public abstract bool OverlapPoint(Vector2 point);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        public override bool OverlapPoint(Vector2 point)
        {
            Vector3 centre = transform.position, scale = transform.lossyScale;
            return Math.Abs(point.x - centre.x) <= Math.Abs(size.x * scale.x) / 2
                && Math.Abs(point.y - centre.y) <= Math.Abs(size.y * scale.y) / 2;
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    /// <summary>
    /// A blank sprite of a given size in world units.
    /// </summary>
    public class Sprite : Object
    {
        public Sprite(Vector3 size)
        {
            bounds = new Bounds { size = size };
        }

        public Bounds bounds { get; }
    }

    public class Material : Object
    {
        private readonly Dictionary<int, Color> colors = new Dictionary<int, Color>();

        public Material()
        {
        }

        public Material(Material source)
        {
            colors = new Dictionary<int, Color>(source.colors);
        }

        public void SetColor(int nameID, Color color) => colors[nameID] = color;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void LogError(object message, Object context) => LogError(message);
    }

    public static class JsonUtility
    {
        /// <summary>
        /// Fills the object's fields from the JSON text, as Unity reads an asset.
        /// </summary>
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            Newtonsoft.Json.JsonConvert.PopulateObject(json, objectToOverwrite);
        }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class SerializeField : Attribute { }

    public class HideInInspector : Attribute { }

    public class ContextMenu : Attribute
    {
        public ContextMenu(string itemName) { }
    }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName;
        public string menuName;
        public int order;
    }

    public class DefaultExecutionOrder : Attribute
    {
        public DefaultExecutionOrder(int order)
        {
            this.order = order;
        }

        public int order { get; }
    }
}
