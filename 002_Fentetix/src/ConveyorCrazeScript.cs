/*
 * Turns off the glow effect, fades the platform image to clear over one second, and destroys the
 * whole object once the fade ends; SpawnPoint is not used here.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ConveyorCrazeScript : MonoBehaviour
{
    public GameObject SpawnPoint;
    public GameObject GlowEffect;
    public Image PlatformImage;

    public void FadeOutPlatform()
    {
        GlowEffect.SetActive(false);

        PlatformImage.DOFade(0f, 1f).OnComplete(() =>
        {
            Destroy(this.gameObject);
        });
    }
}
