using System;

/// <summary>
/// Pairs a craze outfit with the reagent it stands for (CrazeManager.ReagentOutfits); nothing reads
/// it at run time.
/// </summary>
[Serializable]
public class OutfitParameterReagentMapping
{
    public OutfitParameter outfitParameter;
    public ResourceType reagent;
}
