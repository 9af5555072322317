// Stand-in for the Unity engine: GameObjects with components, a Transform tree and a Button's
// click event, enough for the plugin's jobs. Nothing is rendered.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class Component
    {
        public GameObject gameObject;

        internal Component Clone() => (Component)MemberwiseClone();
    }

    public class MonoBehaviour : Component { }

    public class Transform : IEnumerable<Transform>
    {
        private readonly List<Transform> children = new();
        public GameObject gameObject;

        /// <summary>
        /// Only adds this to the new parent's children and never removes it from an old parent, as
        /// Unity does.
        /// </summary>
        public void SetParent(Transform parent) => parent.children.Add(this);
        public IEnumerator<Transform> GetEnumerator() => children.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class GameObject
    {
        private readonly List<Component> components = new();
        public string name;
        public bool activeSelf = true;
        public Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
        }

        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public Component AddComponent(Type type) => Add((Component)Activator.CreateInstance(type));

        // Copies each component of the original and wakes it, as the engine does for a new object.
        public static GameObject Instantiate(GameObject original)
        {
            // The copy keeps the original's name, where Unity appends "(Clone)", and gets no
            // children, since only components are copied, each shallowly.
            var copy = new GameObject(original.name);
            foreach (var component in original.components)
            {
                copy.Add(component.Clone());
            }
            return copy;
        }

        private Component Add(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            component.GetType().GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
            return component;
        }
    }

    public record struct Vector2(float x, float y);

    // Holds its prefabs as text lines "prefab: Component Component ...".
    public class AssetBundle
    {
        public string text;

        public T LoadAsset<T>(string name) where T : class
        {
            string[] parts = text.Split('\n').Select(line => line.Split(' ', StringSplitOptions.RemoveEmptyEntries)).First(p => p[0] == name + ":");
            var prefab = new GameObject(name);
            foreach (string type in parts.Skip(1))
            {
                prefab.AddComponent(typeof(AssetBundle).Assembly.GetType(type));
            }
            return prefab as T;
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : Component
    {
        public ButtonClickedEvent onClick = new();

        public class ButtonClickedEvent
        {
            private Action calls;
            public void AddListener(Action call) => calls += call;
            public void Invoke() => calls?.Invoke();
        }
    }
}
