/*
 * Drives a chest popup. It scales the popup in and out with overshooting tweens, and plays an open
 * animation whose finish raises OnOpenComplete. It also fades its particle systems by tweening the
 * alpha of each renderer's shared material. TransitionIn sets that alpha to zero, StartParticles
 * prewarms the systems and fades them up, and TransitionOut fades them down. Because the material
 * is shared, every renderer using it changes too.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class ChestPopupPrefab : MonoBehaviour
{
    public ParticleSystem[] particle;
    public Transform topTransform;
    public Transform spawnPosition;
    public DOTweenAnimation openAnim;

    private Coroutine m_fadeInParticleRoutine;

    public event Action OnOpenComplete;

    private const string CHEST_PARTICLE_ID = "ChestPrefabParticle";

    public void Open()
    {
        openAnim.DOPlay();
        // The listener is added to the animation's onComplete, so OnOpenComplete fires when the
        // open animation finishes; with no subscribers nothing is raised.
        openAnim.onComplete.AddListener(RaiseCompleteEvent);
    }

    private void RaiseCompleteEvent()
    {
        if (OnOpenComplete != null)
        {
            OnOpenComplete();
        }
    }

    public Tweener TransitionIn(float delay = 0)
    {
        Tweener in_tween = transform.DOScale(1, .15f).SetEase(Ease.OutBack).SetDelay(delay);
        // An overshoot of 2.5 makes the OutBack ease swing further past full size than its default
        // before settling; the out tween uses the same value.
        in_tween.easeOvershootOrAmplitude = 2.5f;
        in_tween.Pause();
        in_tween.Play();

        for (int i = 0; i < particle.Length; i++)
        {
            // Particles start invisible on the way in; StartParticles later fades them back up.
            SetParticleSystemAlpha(0, particle[i]);
        }

        return in_tween;
    }

    public Tweener TransitionOut(float delay = 0)
    {
        Tweener out_tween = transform.DOScale(0f, .15f).SetEase(Ease.InOutBack).SetDelay(delay);
        out_tween.easeOvershootOrAmplitude = 2.5f;
        out_tween.Pause();
        out_tween.Play();

        for (int i = 0; i < particle.Length; i++)
        {
            FadeOutParticles(particle[i]);
        }

        return out_tween;
    }

    public void StartParticles()
    {
        DOTween.Kill(CHEST_PARTICLE_ID);
        for (int i = 0; i < particle.Length; i++)
        {
            // Simulate advances each system five seconds, children included and without
            // restarting, so it plays as if already running instead of starting empty.
            particle[i].Simulate(5, true, false);
            particle[i].Play();
            FadeInParticles(particle[i]);
        }
    }

    #region Animation Methods
    private void FadeInParticles(ParticleSystem ps)
    {
        ParticleSystemRenderer rend = ps.GetComponent<ParticleSystemRenderer>();
        Material mat = rend.sharedMaterial;

        float from = 0;
        float to = 1;

        // Both lambdas capture this local; each tween update stores the new value and writes it
        // into the material's alpha, going from 0 to 1 over 0.3 seconds.
        float tweenValue = from;
        DOTween.To(() => tweenValue, (x) => { tweenValue = x; SetMaterialAlpha(tweenValue, mat); }, to, .3f);
    }

    private void FadeOutParticles(ParticleSystem ps)
    {
        ParticleSystemRenderer rend = ps.GetComponent<ParticleSystemRenderer>();
        Material mat = rend.sharedMaterial;

        float from = 1f;
        float to = 0;

        float tweenValue = from;
        DOTween.To(() => tweenValue, (x) => { tweenValue = x; SetMaterialAlpha(tweenValue, mat); }, to, .3f);
    }
    #endregion

    #region Utility Methods
    /// <summary>
    /// Sets the alpha of a particle system
    /// </summary>
    private void SetParticleSystemAlpha(float f, ParticleSystem ps, string propertyName = "_TintColor")
    {
        ParticleSystemRenderer rend = ps.GetComponent<ParticleSystemRenderer>();
        Material mat = rend.sharedMaterial;

        SetMaterialAlpha(f, mat, propertyName);
    }

    private void SetMaterialAlpha(float f, Material mat, string propertyName = "_TintColor")
    {
        if (null == mat) { return; }

        // When the material lacks the property, the white fallback is built but never written, so
        // the material is left untouched.
        Color matColor = Color.white;
        if (mat.HasProperty(propertyName))
        {
            matColor = mat.GetColor(propertyName);
        }
        matColor.a = f;

        if (mat.HasProperty(propertyName))
        {
            mat.SetColor(propertyName, matColor);
        }
    }
    #endregion
}
