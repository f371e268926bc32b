// Stand-ins for the engine's assets and plain components (sprites, materials, textures, sounds,
// renderers, camera, light, particles, text mesh): they keep their state and draw nothing.
using System;

namespace UnityEngine
{
    public class Sprite : Object { }
    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class RenderTexture : Texture { }
    public class TextAsset : Object { public string text = ""; }

    public class Shader : Object
    {
        public bool isSupported { get { return true; } }
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;
        public Material(Shader shader) { this.shader = shader; }
        public Material() { }
        readonly System.Collections.Generic.Dictionary<string, object> values = new System.Collections.Generic.Dictionary<string, object>();
        public void SetTexture(string name, Texture value) { values[name] = value; }
        public void SetFloat(string name, float value) { values[name] = value; }
        public Texture GetTexture(string name) { object v; return values.TryGetValue(name, out v) ? v as Texture : null; }
        public float GetFloat(string name) { object v; return values.TryGetValue(name, out v) ? (float)v : 0f; }
    }

    public class AudioClip : Object
    {
        public float length { get { return 0.5f; } }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public bool loop;
        public bool playOnAwake = true;
        public float volume = 1f;
        public float pitch = 1f;
        float playingUntil = -1f;
        public bool isPlaying { get { return Time.unscaledTime < playingUntil; } }

        public void Play()
        {
            if (clip == null) return;
            playingUntil = loop ? float.MaxValue : Time.unscaledTime + clip.length;
            if (!mute) Console.WriteLine("Sound: " + clip.name);
        }

        public void Stop() { playingUntil = -1f; }
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public static class RenderSettings
    {
        public static Material skybox;
        public static float ambientIntensity = 1f;
        public static bool fog;
    }

    public class Renderer : Component
    {
        bool enabledValue = true;
        public Material material;
        public int sortingOrder;
        public bool enabled { get { return enabledValue; } set { enabledValue = value; } }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Camera : Behaviour
    {
        public float[] layerCullDistances = new float[32];
        public static Camera main { get { return GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>() ?? Object.FindObjectOfType<Camera>(); } }
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
        public Color color = Color.white;
    }

    public class ParticleSystem : Component
    {
        public float startLifetime = 5f;
        public bool isPlaying { get; private set; }
        public bool isStopped { get { return !isPlaying; } }
        public void Play(bool withChildren = true) { isPlaying = true; }
        public void Stop(bool withChildren = true) { isPlaying = false; }
    }

    public static class SystemInfo
    {
        public static bool supportsImageEffects { get { return true; } }
    }

    public class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }
        public bool Play() { isPlaying = true; return true; }
        public void Stop() { isPlaying = false; }
    }
}
