// A stand-in for the Unity engine: cameras, lights, materials, animators and sound, which keep
// their settings and render or play nothing; and the script attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4,
    }

    public enum LightType
    {
        Spot,
        Directional,
        Point,
    }

    public enum LightShadows
    {
        None,
        Hard,
        Soft,
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor;
    }

    public class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public LightShadows shadows;
        public float shadowStrength = 1;
        public Color color = Color.white;
        public float intensity = 1;
    }

    public class Canvas : Behaviour
    {
    }

    public static class RenderSettings
    {
        public static Color ambientSkyColor;
        public static Color ambientEquatorColor;
        public static Color ambientGroundColor;
    }

    public static class Gizmos
    {
        public static Color color;

        public static void DrawSphere(Vector3 center, float radius)
        {
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            floats = new Dictionary<string, float>(source.floats);
            colors = new Dictionary<string, Color>(source.colors);
        }

        public void SetFloat(string propertyName, float value) => floats[propertyName] = value;
        public float GetFloat(string propertyName) => floats.TryGetValue(propertyName, out var value) ? value : 0;
        public void SetColor(string propertyName, Color value) => colors[propertyName] = value;
    }

    public class Renderer : Component
    {
        [SerializeField] Material sharedMaterialField;
        Material ownMaterial;

        /// <summary>
        /// The renderer's own copy of its material, made on first use.
        /// </summary>
        public Material material
        {
            get
            {
                if (ownMaterial == null && sharedMaterialField != null)
                {
                    ownMaterial = new Material(sharedMaterialField);
                }
                return ownMaterial;
            }
            set
            {
                sharedMaterialField = value;
                ownMaterial = null;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    /// <summary>
    /// Keeps the state it was told to play; nothing is animated, but a state named in hidingStates
    /// stands for a clip that ends with the object scaled to nothing, until another state plays.
    /// </summary>
    public class Animator : Behaviour
    {
        public float speed = 1;
        public string[] hidingStates = new string[0];
        Vector3 shownScale;
        bool hidden;
        public string stateName { get; private set; } = string.Empty;

        public void Play(string stateName)
        {
            this.stateName = stateName;
            bool hide = Array.IndexOf(hidingStates, stateName) >= 0;
            if (hide && !hidden)
            {
                shownScale = transform.localScale;
                transform.localScale = Vector3.zero;
            }
            else if (!hide && hidden)
            {
                transform.localScale = shownScale;
            }
            hidden = hide;
        }

        /// <summary>
        /// Layer and normalizedTime are ignored here; Unity starts the state at that normalized
        /// time on that layer.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime) => Play(stateName);
        /// <summary>
        /// The value is dropped in this stub, whereas Unity's SetFloat stores the parameter for the
        /// controller to use.
        /// </summary>
        public void SetFloat(string name, float value)
        {
        }
    }

    public class AudioClip : Object
    {
    }

    /// <summary>
    /// Keeps the clip it plays and how many one-shots it was given; no sound is made.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        public bool isPlaying { get; private set; }
        public List<AudioClip> playedOneShots { get; } = new List<AudioClip>();

        /// <summary>
        /// isPlaying stays true until Stop, since no clip ever ends here; in Unity it turns false
        /// once a non-looping clip finishes.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip) => playedOneShots.Add(clip);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public abstract class PropertyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
    public class HeaderAttribute : PropertyAttribute
    {
        public readonly string header;

        public HeaderAttribute(string header)
        {
            this.header = header;
        }
    }

    public sealed class RangeAttribute : PropertyAttribute
    {
        public readonly float min;
        public readonly float max;

        public RangeAttribute(float min, float max)
        {
            this.min = min;
            this.max = max;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }
}
