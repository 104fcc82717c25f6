// Stand-in for Unity's object model (Object, GameObject, Component, Behaviour, MonoBehaviour,
// ScriptableObject, Transform, RectTransform): not Unity's code. Awake, activation, Instantiate,
// Destroy and FindObjectsOfType follow the rules that the game's scripts rely on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        /// <summary>
        /// Every live GameObject and component, in creation order.
        /// </summary>
        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        internal static readonly List<Component> allComponents = new List<Component>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();

        internal bool destroyed;

        /// <summary>
        /// As in Unity, a destroyed object compares equal to null.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aIsNull = ReferenceEquals(a, null) || a.destroyed;
            bool bIsNull = ReferenceEquals(b, null) || b.destroyed;
            return aIsNull || bIsNull ? aIsNull && bIsNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();

        public static T Instantiate<T>(T original) where T : Object => Instantiator.Copy(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiator.Copy(original, parent);

        /// <summary>
        /// Takes effect at the end of the frame; a GameObject takes its children with it.
        /// </summary>
        public static void Destroy(Object obj)
        {
            pendingDestroy.Add(obj);
        }

        /// <summary>
        /// Components on active objects only, in creation order.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            // Only component types can be found here, so FindObjectsOfType<GameObject>() gives an
            // empty array in this stub, unlike Unity, which returns the active GameObjects.
            return allComponents.OfType<T>().Where(c => ((Component)(Object)c).gameObject.activeInHierarchy).ToArray();
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is Component component)
            {
                component.destroyed = true;
                component.gameObject.components.Remove(component);
                allComponents.Remove(component);
                return;
            }
            var gameObject = (GameObject)obj;
            foreach (var child in gameObject.transform.children.ToArray())
            {
                DestroyNow(child.gameObject);
            }
            gameObject.transform.parent?.children.Remove(gameObject.transform);
            foreach (var each in gameObject.components.ToArray())
            {
                DestroyNow(each);
            }
            gameObject.destroyed = true;
            gameObjects.Remove(gameObject);
        }

        /// <summary>
        /// Awakes, once, every MonoBehaviour under root that is active in the hierarchy.
        /// </summary>
        internal static void Activate(GameObject root)
        {
            var behaviours = new List<MonoBehaviour>();
            CollectBehaviours(root, behaviours);
            foreach (var behaviour in behaviours)
            {
                if (!behaviour.awoken && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.awoken = true;
                    MonoBehaviour.SendMessage(behaviour, "Awake");
                }
            }
        }

        private static void CollectBehaviours(GameObject gameObject, List<MonoBehaviour> behaviours)
        {
            behaviours.AddRange(gameObject.components.OfType<MonoBehaviour>());
            foreach (var child in gameObject.transform.children)
            {
                CollectBehaviours(child.gameObject, behaviours);
            }
        }
    }

    public class GameObject : Object
    {
        public string name;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            gameObjects.Add(this);
            transform = (Transform)Attach(components.FirstOrDefault(t => typeof(Transform).IsAssignableFrom(t)) ?? typeof(Transform));
            foreach (var type in components.Where(t => !typeof(Transform).IsAssignableFrom(t)))
            {
                Attach(type);
            }
        }

        public Transform transform { get; }
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
            if (activeInHierarchy)
            {
                Activate(this);
            }
        }

        /// <summary>
        /// Awakes the new component at once when this object is active in the hierarchy.
        /// </summary>
        public T AddComponent<T>() where T : Component
        {
            var component = (T)Attach(typeof(T));
            if (activeInHierarchy)
            {
                Activate(this);
            }
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        internal Component Attach(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            this.components.Add(component);
            allComponents.Add(component);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// In this stub this is a plain field and setting it calls nothing, while Unity's enabled
        /// property runs OnEnable or OnDisable on a MonoBehaviour.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        /// <summary>
        /// Runs the routine to its first yield now; the frame resumes it after that.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            PlayerLoop.StartCoroutine(this, routine);
        }

        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// Calls a message method of any access, declared on the behaviour's class or a base class.
        /// </summary>
        internal static void SendMessage(MonoBehaviour behaviour, string message)
        {
            var key = (behaviour.GetType(), message);
            if (!messages.TryGetValue(key, out var method))
            {
                for (var type = key.Item1; method == null && type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                messages[key] = method;
            }
            try
            {
                method?.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Only the constructor runs in this stub; Unity's CreateInstance also calls the new
        /// object's Awake and OnEnable.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    /// <summary>
    /// Position and scale follow the parents; rotation is kept but does not move children.
    /// </summary>
    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        /// <summary>
        /// Setting it keeps the world position.
        /// </summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 worldPosition = position;
                Reparent(value);
                position = worldPosition;
                if (gameObject.activeInHierarchy)
                {
                    Activate(gameObject);
                }
            }
        }

        internal void Reparent(Transform value)
        {
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
        }

        public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + Vector3.Scale(parent.lossyScale, localPosition);
            set
            {
                if (parent == null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 offset = value - parent.position, scale = parent.lossyScale;
                localPosition = new Vector3(Divide(offset.x, scale.x), Divide(offset.y, scale.y), Divide(offset.z, scale.z));
            }
        }

        public void Translate(Vector3 translation)
        {
            position += translation;
        }

        private static float Divide(float value, float scale) => scale == 0 ? 0 : value / scale;
    }

    /// <summary>
    /// Anchors sit at the parent's centre, so the anchored position is the local x and y.
    /// </summary>
    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }

    /// <summary>
    /// Copies a whole hierarchy as Unity's Instantiate does.
    /// </summary>
    internal static class Instantiator
    {
        internal static T Copy<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var copies = new Dictionary<Object, Object>();
            GameObject copy = CopyHierarchy(source, copies);
            foreach (var pair in copies.Where(p => p.Key is Component).ToArray())
            {
                CopyFields(pair.Key, pair.Value, pair.Key.GetType(), copies);
            }
            // Without a parent the copy stands where the original stands in the world.
            copy.transform.localPosition = parent == null ? source.transform.position : source.transform.localPosition;
            copy.transform.Reparent(parent);
            if (copy.activeInHierarchy)
            {
                Object.Activate(copy);
            }
            return (T)copies[original];
        }

        private static GameObject CopyHierarchy(GameObject source, Dictionary<Object, Object> copies)
        {
            // Copies keep the source's name in this stub, whereas Unity's Instantiate names them
            // with "(Clone)" appended.
            var copy = new GameObject(source.name, source.transform.GetType());
            copy.activeSelf = source.activeSelf;
            copies[source] = copy;
            copies[source.transform] = copy.transform;
            foreach (var component in source.components.Where(c => !(c is Transform)))
            {
                copies[component] = copy.Attach(component.GetType());
            }
            foreach (var child in source.transform.children)
            {
                CopyHierarchy(child.gameObject, copies).transform.Reparent(copy.transform);
            }
            return copy;
        }

        /// <summary>
        /// Copies the serialized fields: public or [SerializeField], not [NonSerialized].
        /// </summary>
        private static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> copies)
        {
            for (; type != typeof(Component) && type != typeof(object); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsDefined(typeof(NonSerializedAttribute)) && !field.IsInitOnly
                        && TryCopyValue(field.GetValue(from), field.FieldType, copies, out object value))
                    {
                        field.SetValue(to, value);
                    }
                }
            }
        }

        private static bool TryCopyValue(object value, Type type, Dictionary<Object, Object> copies, out object copy)
        {
            copy = value;
            if (value is Object reference)
            {
                // References into the copied hierarchy point at the copies.
                copy = copies.TryGetValue(reference, out var counterpart) ? counterpart : reference;
                return true;
            }
            if (value == null || type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
            {
                return true;
            }
            if (value is IList list && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var listCopy = (IList)Activator.CreateInstance(type);
                foreach (var item in list)
                {
                    TryCopyValue(item, type.GetGenericArguments()[0], copies, out object itemCopy);
                    listCopy.Add(itemCopy);
                }
                copy = listCopy;
                return true;
            }
            if (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly)
            {
                copy = Activator.CreateInstance(type);
                CopyFields(value, copy, type, copies);
                return true;
            }
            return false;
        }
    }
}
