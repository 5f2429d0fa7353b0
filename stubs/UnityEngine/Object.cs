// Stand-in for Unity's UnityEngine: objects, components and the transform hierarchy.
// Only the members that the game's scripts and the console player call.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_destroyed;
        private string m_name = "";

        public virtual string name { get { return m_name; } set { m_name = value; } }

        /// <summary>
        /// A destroyed object compares equal to null, as in Unity.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.m_destroyed;
            bool bNull = ReferenceEquals(b, null) || b.m_destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static Object Instantiate(Object original)
        {
            // Only a GameObject can be cloned here, and a component argument throws
            // InvalidCastException, unlike Unity, which clones the component's object and returns
            // the copied component.
            return Engine.Instantiate((GameObject)original);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Engine.Instantiate((GameObject)original);
            // Position and rotation are set after the clone's Awake has run, unlike Unity, where
            // Awake already sees them.
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        public static void Destroy(Object obj)
        {
            // Destroying a component takes its whole GameObject with it at the end of the frame,
            // unlike Unity, which removes only that component.
            Engine.s_destroy.Add(obj as GameObject ?? ((Component)obj).gameObject);
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            (obj as GameObject ?? ((Component)obj).gameObject).m_keep = true;
        }

        internal Object Clone()
        {
            return (Object)MemberwiseClone();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_keep;

        public Transform transform { get; private set; }

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.m_gameObject = this;
            Engine.s_objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            Attach(component);
            Engine.Send(component, "Awake");
            return component;
        }

        internal void Attach(Component component)
        {
            component.m_gameObject = this;
            m_components.Add(component);
            if (component is MonoBehaviour)
            {
                Engine.s_behaviours.Add((MonoBehaviour)component);
            }
        }

        public T GetComponent<T>()
        {
            T[] all = GetComponents<T>();
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in m_components)
            {
                if (c is T)
                {
                    list.Add((T)(object)c);
                }
            }
            return list.ToArray();
        }

        public T[] GetComponentsInChildren<T>()
        {
            List<T> list = new List<T>(GetComponents<T>());
            foreach (Transform child in transform.m_children)
            {
                list.AddRange(child.gameObject.GetComponentsInChildren<T>());
            }
            return list.ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;

        public GameObject gameObject { get { return m_gameObject; } }

        public Transform transform { get { return m_gameObject.transform; } }

        public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }

        public T GetComponent<T>()
        {
            return m_gameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return m_gameObject.GetComponents<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return m_gameObject.GetComponentsInChildren<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_started;

        public void Invoke(string methodName, float time)
        {
            Engine.s_invokes.Add(new Invocation { Due = Time.time + time, Target = this, Method = methodName });
        }
    }

    /// <summary>
    /// Position, rotation about z and scale, relative to the parent.
    /// </summary>
    public class Transform : Component
    {
        internal readonly List<Transform> m_children = new List<Transform>();
        private Transform m_parent;
        private Vector3 m_localPosition;
        private float m_localAngle;

        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return m_parent; }
            set
            {
                Vector3 worldPosition = position;
                float worldAngle = Angle;
                Vector3 worldScale = lossyScale;
                SetParent(value);
                Vector3 parentScale = value == null ? Vector3.one : value.lossyScale;
                localScale = new Vector3(worldScale.x / parentScale.x, worldScale.y / parentScale.y, worldScale.z / parentScale.z);
                m_localAngle = worldAngle - (value == null ? 0 : value.Angle);
                position = worldPosition;
            }
        }

        internal void SetParent(Transform value)
        {
            if (m_parent != null)
            {
                m_parent.m_children.Remove(this);
            }
            m_parent = value;
            if (value != null)
            {
                value.m_children.Add(this);
            }
        }

        internal void CopyLocal(Transform other)
        {
            m_localPosition = other.m_localPosition;
            m_localAngle = other.m_localAngle;
            localScale = other.localScale;
        }

        internal float Angle { get { return m_localAngle + (m_parent == null ? 0 : m_parent.Angle); } }

        public Vector3 lossyScale
        {
            get
            {
                Vector3 p = m_parent == null ? Vector3.one : m_parent.lossyScale;
                return new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
            }
        }

        public Vector3 position
        {
            get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
            set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return new Quaternion(Angle); }
            set { m_localAngle = value.m_angle - (m_parent == null ? 0 : m_parent.Angle); }
        }

        public Vector3 up
        {
            get { return Vector3.Turn(new Vector3(0, 1, 0), Angle); }
            set { rotation = new Quaternion(Mathf.Atan2(-value.x, value.y) * Mathf.Rad2Deg); }
        }

        public void Rotate(Vector3 eulerAngles)
        {
            m_localAngle += eulerAngles.z;
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 local = m_localPosition + Vector3.Turn(new Vector3(point.x * localScale.x, point.y * localScale.y, point.z * localScale.z), m_localAngle);
            return m_parent == null ? local : m_parent.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = Vector3.Turn((m_parent == null ? point : m_parent.InverseTransformPoint(point)) - m_localPosition, -m_localAngle);
            return new Vector3(local.x / localScale.x, local.y / localScale.y, local.z / localScale.z);
        }
    }
}
