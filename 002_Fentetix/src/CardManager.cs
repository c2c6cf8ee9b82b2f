using System.Collections.Generic;

/// <summary>
/// Looks up captain cards by id and joins each card of CardGameBalance to its saved progress.
/// </summary>
public static class CardManager
{
    static Dictionary<string, CardData> s_cards = new Dictionary<string, CardData>();
    static SaveData s_attachedSave;

    /// <summary>
    /// Gives every card its entry in SaveData.cardSaveData, creating missing ones, so chest drops
    /// and upgrades write to the same object the card reads.
    /// </summary>
    public static void Init()
    {
        s_cards.Clear();
        s_attachedSave = SaveData.Instance;
        if (s_attachedSave.cardSaveData == null)
        {
            s_attachedSave.cardSaveData = new Dictionary<string, CardSaveData>();
        }

        Dictionary<string, CardSaveData> saves = s_attachedSave.cardSaveData;
        List<CardData> cards = CardGameBalance.Instance.CardData;
        for (int i = 0; i < cards.Count; i++)
        {
            CardData card = cards[i];
            CardSaveData save = null;
            saves.TryGetValue(card.id, out save);
            if (save == null)
            {
                save = new CardSaveData()
                {
                    id = card.id
                };
                saves[card.id] = save;
            }
            card.saveData = save;
            s_cards[card.id] = card;
        }
    }

    /// <summary>
    /// Returns null for an empty or unknown id. A save loaded or reset since the last Init is
    /// attached again first.
    /// </summary>
    public static CardData GetCardForId(string id)
    {
        if (s_attachedSave != SaveData.Instance)
        {
            Init();
        }

        if (string.IsNullOrEmpty(id))
        {
            return null;
        }

        CardData card = null;
        s_cards.TryGetValue(id, out card);
        return card;
    }
}
