// Stands in for Unity's rendering, plainly: nothing is drawn. Renderers, materials, shaders, particle
// systems, sprites and textures keep their state; QualitySettings has Unity's six default levels;
// ScreenCapture writes a blank PNG.
using System;
using System.IO;
using StandIn;

namespace UnityEngine
{
    public class Shader : Object
    {
        public Shader(string name)
        {
            this.name = name;
        }
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            color = source.color;
            name = source.name;
        }
    }

    /// <summary>
    /// As in Unity, reading material gives this renderer a copy of its own first.
    /// </summary>
    public class Renderer : Component
    {
        public bool enabled = true;

        [SerializeField]
        private Material sharedMaterial;
        private bool ownMaterial;

        public Material material
        {
            get
            {
                if (!ownMaterial && sharedMaterial != null)
                {
                    sharedMaterial = new Material(sharedMaterial);
                    ownMaterial = true;
                }

                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                ownMaterial = true;
            }
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class Texture : Object
    {
        public Texture(string name)
        {
            this.name = name;
        }
    }

    public static class QualitySettings
    {
        internal const int DefaultLevel = 3;
        internal static int level = DefaultLevel;

        public static string[] names
        {
            get { return new[] { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" }; }
        }

        public static int GetQualityLevel()
        {
            return level;
        }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true)
        {
            level = index;
        }
    }

    public static class ScreenCapture
    {
        /// <summary>
        /// A 1 by 1 white PNG: nothing is rendered here.
        /// </summary>
        private const string BlankPng = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGP4DwQACfsD/fteaysAAAAASUVORK5CYII=";

        public static void CaptureScreenshot(string filename)
        {
            File.WriteAllBytes(filename, Convert.FromBase64String(BlankPng));
            Host.Say("Screenshot saved: " + filename);
        }
    }
}
