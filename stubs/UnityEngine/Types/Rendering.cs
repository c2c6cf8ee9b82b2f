// Stand-in for the UnityEngine renderer types: Camera, Canvas, CanvasGroup, Renderer family, Light,
// ParticleSystem. The renderer is a plain stand-in: components keep their state, nothing is drawn.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = Screen.height / 2f;
        public float fieldOfView { get; set; } = 60f;
        public RenderTexture targetTexture { get; set; }

        public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
        public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;

        // The first enabled camera tagged "MainCamera".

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

        public void Render() { }
    }

    public class Canvas : Behaviour
    {
        public bool overrideSorting { get; set; }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";

        // Nothing is drawn, so there is nothing to bring up to date.
        public static void ForceUpdateCanvases() { }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public class Renderer : Component
    {
        Material[] materialsValue = new Material[0];
        bool instanced;
        MaterialPropertyBlock block;

        public Material sharedMaterial
        {
            get => materialsValue.Length > 0 ? materialsValue[0] : null;
            set { if (materialsValue.Length == 0) materialsValue = new Material[1]; else materialsValue = (Material[])materialsValue.Clone(); materialsValue[0] = value; instanced = false; }
        }

        // The renderer's own copies of its shared materials, made on first use.

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            block = new MaterialPropertyBlock();
            if (properties != null) block.CopyFrom(properties);
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
    }

    public class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    // Keeps its play state; no particles are simulated. withChildren applies to child systems as in Unity.
    public class ParticleSystem : Component
    {
        bool playing, paused;

        public float time { get; set; }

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
