// Stand-in for EZ Camera Shake (EZCameraShake): shakes are recorded and fade out in game time; the camera is not moved.
using System.Collections.Generic;
using UnityEngine;

namespace EZCameraShake
{
    public class CameraShakeInstance
    {
        public float Magnitude;
        public float Roughness;
        public float FadeInDuration;
        public float FadeOutDuration;
        public Vector3 PositionInfluence;
        public Vector3 RotationInfluence;
        internal float elapsed;

        public bool IsFinished
        {
            get { return elapsed >= FadeInDuration + FadeOutDuration; }
        }
    }

    public class CameraShaker : MonoBehaviour
    {
        public static CameraShaker Instance;

        private readonly List<CameraShakeInstance> shakes = new List<CameraShakeInstance>();

        private void Awake()
        {
            Instance = this;
        }

        public CameraShakeInstance ShakeOnce(float magnitude, float roughness, float fadeInTime, float fadeOutTime, Vector3 posInfluence, Vector3 rotInfluence)
        {
            CameraShakeInstance shake = new CameraShakeInstance
            {
                Magnitude = magnitude,
                Roughness = roughness,
                FadeInDuration = fadeInTime,
                FadeOutDuration = fadeOutTime,
                PositionInfluence = posInfluence,
                RotationInfluence = rotInfluence
            };
            shakes.Add(shake);
            return shake;
        }

        private void Update()
        {
            // Only each shake's age advances here. The magnitude, roughness and influences are
            // stored but never turned into motion, whereas EZ Camera Shake offsets the camera from
            // them every frame.
            foreach (CameraShakeInstance shake in shakes)
                shake.elapsed += Time.deltaTime;
            shakes.RemoveAll(s => s.IsFinished);
        }
    }
}
