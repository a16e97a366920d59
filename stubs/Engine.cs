// Stand-in for the game engine (UnityEngine): a plain version of just the members that the plug-ins call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using StbImageSharp;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
        /// <summary>
        /// This stub only checks for null. Unity also gives false for a destroyed object.
        /// </summary>
        public static implicit operator bool(Object o) => o is not null;
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }
        public GameObject(string name) { this.name = name; transform = AddComponent<Transform>(); }

        // As the engine does, the new component's Awake runs at once, private or not.
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            for (var type = typeof(T); type != null; type = type.BaseType)
            {
                var awake = type.GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                if (awake != null) { awake.Invoke(component, null); break; }
            }
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.components.OfType<T>().FirstOrDefault();
        /// <summary>
        /// The stub ignores includeInactive. Unity leaves out inactive objects when it is false.
        /// </summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObject.components.OfType<T>()
            .Concat(transform.children.SelectMany(child => child.GetComponentsInChildren<T>(includeInactive))).ToArray();
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        /// <summary>
        /// Unlike Unity, this never removes the transform from its old parent, and a null parent
        /// throws.
        /// </summary>
        public void SetParent(Transform parent) => parent.children.Add(this);
    }

    public class Behaviour : Component { }
    public class MonoBehaviour : Behaviour { }

    public class Renderer : Component
    {
        Material[] materials = new Material[0];
        // Both ways the array is copied, as the engine does.
        public Material[] sharedMaterials { get => (Material[])materials.Clone(); set => materials = (Material[])value.Clone(); }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        readonly HashSet<string> keywords = new HashSet<string>();
        public Material(string name) { this.name = name; }
        public Material(Material source)
        {
            name = source.name;
            properties = new Dictionary<string, object>(source.properties);
            keywords = new HashSet<string>(source.keywords);
        }
        public void SetTexture(string property, Texture texture) => properties[property] = texture;
        public Texture GetTexture(string property) => properties.GetValueOrDefault(property) as Texture;
        public void SetFloat(string property, float value) => properties[property] = value;
        public float GetFloat(string property) => properties.GetValueOrDefault(property) is float value ? value : 0;
        /// <summary>
        /// This stub gives true only for properties set on this material. Unity answers from the
        /// shader.
        /// </summary>
        public bool HasProperty(string property) => properties.ContainsKey(property);
        public void EnableKeyword(string keyword) => keywords.Add(keyword);
        public void DisableKeyword(string keyword) => keywords.Remove(keyword);
        public bool IsKeywordEnabled(string keyword) => keywords.Contains(keyword);
    }

    public class Texture : Object
    {
        public int anisoLevel { get; set; }
        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    public enum TextureFormat { RGBA32 }

    public class Texture2D : Texture
    {
        public bool isDataSRGB { get; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height, format, mipChain, false) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain, bool linear)
        {
            this.width = width; this.height = height; isDataSRGB = !linear;
        }
    }

    public static class ImageConversion
    {
        public static bool LoadImage(this Texture2D texture, byte[] data, bool markNonReadable)
        {
            ImageResult image;
            try { image = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            // This stub keeps only the size. Unity also loads the pixels into the texture.
            texture.width = image.Width; texture.height = image.Height;
            return true;
        }
    }
}
