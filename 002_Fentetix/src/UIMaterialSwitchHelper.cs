/*
 * Lets a UI graphic swap its material and later put the previous one back. Static helpers do the
 * same for every helper under a transform, choosing each material by the helper's layer.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIMaterialSwitchHelper : MonoBehaviour {
    public MaterialLayer matLayer;
    public MaskableGraphic image;

    private Material m_prevMaterial;

    private void Reset()
    {
        if (null == image)
        {
            image = GetComponent<MaskableGraphic>();
        }
    }

    /// <summary>
    /// Only one previous material is kept, so after two changes in a row RevertMaterial returns to
    /// the first replacement, not the original.
    /// </summary>
    public void ChangeMaterial(Material m)
    {
        m_prevMaterial = image.material;
        image.material = m;
    }

    public void RevertMaterial()
    {
        if (null != m_prevMaterial)
        {
            image.material = m_prevMaterial;
        }
    }

    public static void SetLayerMaterialForChildren(Transform target, Dictionary<MaterialLayer,Material> matDict)
    {
        // GetComponentsInChildren also returns a helper on target itself; helpers whose layer is
        // not a key are left alone.
        var components = target.GetComponentsInChildren<UIMaterialSwitchHelper>();

        foreach (var c in components)
        {
            if (matDict.ContainsKey(c.matLayer))
            {
                c.ChangeMaterial(matDict[c.matLayer]);
            }
        }
    }

    public static void RevertMaterialChangesForChildren(Transform target)
    {
        var components = target.GetComponentsInChildren<UIMaterialSwitchHelper>();

        foreach (var c in components)
        {
            c.RevertMaterial();
        }
    }

    public enum MaterialLayer {
        Under,
        Middle
    }
}
