// Stand-in for what Unity draws (UnityEngine, UnityStandardAssets.ImageEffects): the renderer is not
// rebuilt, so these only hold the values the game's scripts set. Not Unity's code.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public int cullingMask = -1;

        /// <summary>The first live, enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get { return Host.objects.Where(g => g.live && g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
        }
    }

    public class Material : Object { }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
    }

    public class ParticleSystemRenderer : Renderer { }

    public class TrailRenderer : Renderer
    {
        public float time = 1;
    }

    public class Texture2D : Object
    {
        public readonly int width, height;
        readonly Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public Color[] GetPixels() { return (Color[])pixels.Clone(); }
        public void SetPixels(Color[] colors) { colors.CopyTo(pixels, 0); }
        /// <summary>
        /// Does nothing here; in Unity, Apply uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply() { }

        /// <summary>A pixel outside the texture is ignored.</summary>
        public void SetPixel(int x, int y, Color color)
        {
            // Unity instead clamps or repeats such coordinates, depending on the texture's wrap
            // mode.
            if (x >= 0 && x < width && y >= 0 && y < height) pixels[y * width + x] = color;
        }

    }

    public class ParticleSystem : Component
    {
        public bool enableEmission = true;
        public int particleCount;

        public void Emit(int count) { particleCount += count; }
    }

    public class ParticleEmitter : Component
    {
        public bool emit = true;
    }

    public class Animator : Behaviour
    {
        readonly float[] weights = new float[4];
        readonly Dictionary<string, int> integers = new Dictionary<string, int>();

        public void SetLayerWeight(int layerIndex, float weight) { weights[layerIndex] = weight; }
        public float GetLayerWeight(int layerIndex) { return weights[layerIndex]; }
        public void SetInteger(string name, int value) { integers[name] = value; }
        public int GetInteger(string name) { return integers.TryGetValue(name, out int v) ? v : 0; }
    }

    public static class Debug
    {
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
    }
}

namespace UnityStandardAssets.ImageEffects
{
    public class BlurOptimized : UnityEngine.MonoBehaviour { }
    public class Vortex : UnityEngine.MonoBehaviour { }
}
