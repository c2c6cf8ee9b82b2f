/*
 * Mirrors the alpha of a UIEffect's colour into the _FillPhase shader property of this
 * MeshRenderer through a MaterialPropertyBlock, so the mesh fades in step with a UI fill.
 */
using UnityEngine;
using DG.Tweening;
using Coffee.UIExtensions;
public class SpineFillHelper : MonoBehaviour
{
    public UIEffect attachedEffect;
    MeshRenderer meshRenderer;
    MaterialPropertyBlock block;
    private bool FillTweenActive;
    private int _fillAlphaID;
    private int _fillColorID;

    void Start()
    {
        meshRenderer = GetComponent<MeshRenderer>();
        block = new MaterialPropertyBlock();
        meshRenderer.SetPropertyBlock(block);
        _fillAlphaID = Shader.PropertyToID("_FillPhase");
        _fillColorID = Shader.PropertyToID("_FillColor");
        // The mesh starts with no fill and a white fill colour.
        block.SetFloat(_fillAlphaID, 0);
        block.SetColor(_fillColorID, Color.white);
        meshRenderer.SetPropertyBlock(block);
    }

    private void Update()
    {
        if (FillTweenActive && attachedEffect != null)
        {
            // The alpha is copied every frame while the fill is active, so the mesh follows
            // whatever tweens the effect's colour.
            block.SetFloat(_fillAlphaID, attachedEffect.effectColor.a);
            meshRenderer.SetPropertyBlock(block);
        }
    }

    public void EnableFillTween(UIEffect effectToFollow)
    {
        attachedEffect = effectToFollow;
        FillTweenActive = true;
    }

    public void DisableFillTween()
    {
        FillTweenActive = false;
        // Setting the phase to zero clears any fill left over from the last copied alpha.
        block.SetFloat(_fillAlphaID, 0);
        meshRenderer.SetPropertyBlock(block);
    }
}
