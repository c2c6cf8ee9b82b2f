/*
 * Shared asset holding the default and alternative special-offer store widget prefabs, plus the
 * name of the default info popup.
 */
using UnityEngine;
using Fentetix;


[CreateAssetMenu(menuName = "ScriptableObject/SpecialOfferPrefabs", fileName = "SpecialOfferPrefabs")]
public class SpecialOfferPrefabs : ScriptableSingleton<SpecialOfferPrefabs>
{
    public UISpecialOfferIAPStoreWidget defaultIAPPrefab;
    public UISpecialOfferIAPStoreWidget[] iapPrefabs;
    public string defaultInfoPopup;
}
