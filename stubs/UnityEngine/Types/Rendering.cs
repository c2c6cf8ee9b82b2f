// Stand-in for the UnityEngine renderer types: Camera, Canvas, CanvasGroup, Renderer family, Light,
// ParticleSystem. The renderer is a plain stand-in: components keep their state, nothing is drawn.
using System;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    public class Camera : Behaviour
    {
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = Screen.height / 2f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public RenderTexture targetTexture { get; set; }

        public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
        public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;
        public float aspect => (float)pixelWidth / pixelHeight;

        // The first enabled camera tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (var c in FindObjectsOfType<Camera>())
                    if (c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        // Pixels per world unit at distance z in front of the camera (the camera looks down +z, unrotated).
        float Scale(float z) => orthographic
            ? pixelHeight / (2f * orthographicSize)
            : pixelHeight / (2f * z * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f));

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            float z = position.z - c.z;
            float s = Scale(z);
            return new Vector3((position.x - c.x) * s + pixelWidth / 2f, (position.y - c.y) * s + pixelHeight / 2f, z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            float s = Scale(position.z);
            return new Vector3((position.x - pixelWidth / 2f) / s + c.x, (position.y - pixelHeight / 2f) / s + c.y, position.z + c.z);
        }

        public void Render() { }
    }

    public class Canvas : Behaviour
    {
        public delegate void WillRenderCanvases();

        // Raised by ForceUpdateCanvases, as before a frame is drawn (the UI stand-in hooks its layout here).
        public static event WillRenderCanvases willRenderCanvases;

        public RenderMode renderMode { get; set; } = RenderMode.ScreenSpaceOverlay;
        public Camera worldCamera { get; set; }
        public bool overrideSorting { get; set; }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public float planeDistance { get; set; } = 100f;
        public float scaleFactor { get; set; } = 1f;
        public float referencePixelsPerUnit { get; set; } = 100f;
        public bool pixelPerfect { get; set; }

        public bool isRootCanvas => transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null;

        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                for (Transform t = transform.parent; t != null; t = t.parent)
                {
                    var c = t.GetComponent<Canvas>();
                    if (c != null) root = c;
                }
                return root;
            }
        }

        public static void ForceUpdateCanvases() => willRenderCanvases?.Invoke();
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    public class Renderer : Component
    {
        Material[] materialsValue = new Material[0];
        bool instanced;
        MaterialPropertyBlock block;

        public bool enabled { get; set; } = true;
        public bool isVisible => enabled && gameObject != null && gameObject.activeInHierarchy;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }

        public Material sharedMaterial
        {
            get => materialsValue.Length > 0 ? materialsValue[0] : null;
            set { if (materialsValue.Length == 0) materialsValue = new Material[1]; else materialsValue = (Material[])materialsValue.Clone(); materialsValue[0] = value; instanced = false; }
        }

        public Material[] sharedMaterials
        {
            get => (Material[])materialsValue.Clone();
            set { materialsValue = value != null ? (Material[])value.Clone() : new Material[0]; instanced = false; }
        }

        // The renderer's own copies of its shared materials, made on first use.
        public Material[] materials
        {
            get
            {
                if (!instanced)
                {
                    var copies = new Material[materialsValue.Length];
                    for (int i = 0; i < copies.Length; i++)
                        copies[i] = materialsValue[i] != null ? new Material(materialsValue[i]) { name = materialsValue[i].name + " (Instance)" } : null;
                    materialsValue = copies;
                    instanced = true;
                }
                return (Material[])materialsValue.Clone();
            }
            set => sharedMaterials = value;
        }

        public Material material
        {
            get { var m = materials; return m.Length > 0 ? m[0] : null; }
            set => sharedMaterial = value;
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            block = new MaterialPropertyBlock();
            if (properties != null) block.CopyFrom(properties);
        }

        public void GetPropertyBlock(MaterialPropertyBlock dest)
        {
            dest.Clear();
            if (block != null) dest.CopyFrom(block);
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
    }

    public class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
    }

    // Keeps its play state; no particles are simulated. withChildren applies to child systems as in Unity.
    public class ParticleSystem : Component
    {
        bool playing, paused;

        public bool isPlaying => playing && !paused;
        public bool isPaused => paused;
        public bool isStopped => !playing && !paused;
        public bool isEmitting => isPlaying;
        public float time { get; set; }
        public int particleCount => 0;

        ParticleSystem[] Targets(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };

        public void Play() => Play(true);
        public void Play(bool withChildren)
        {
            foreach (var p in Targets(withChildren)) { p.playing = true; p.paused = false; }
        }

        public void Stop() => Stop(true);
        public void Stop(bool withChildren)
        {
            foreach (var p in Targets(withChildren)) { p.playing = false; p.paused = false; p.time = 0f; }
        }

        public void Pause() => Pause(true);
        public void Pause(bool withChildren)
        {
            foreach (var p in Targets(withChildren)) if (p.playing) p.paused = true;
        }

        public void Clear() { }
        public void Clear(bool withChildren) { }
        public void Emit(int count) { }

        // Fast-forwards by t seconds and leaves the system paused, as Unity does.
        public void Simulate(float t, bool withChildren = true, bool restart = true, bool fixedTimeStep = true)
        {
            foreach (var p in Targets(withChildren))
            {
                p.time = restart ? t : p.time + t;
                p.playing = true;
                p.paused = true;
            }
        }
    }

    public class ParticleSystemRenderer : Renderer { }
}
