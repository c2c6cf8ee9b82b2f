/*
 * Maps Emoji enum values to emoji strings and expands inline tokens such as {[e_fire]} in text.
 * Emojify finds each token and passes its code to GetEmojiForCode. When the code holds '/'
 * alternatives, GetEmojiForCode first lets SelectEmojiOption pick one at random, then parses the
 * lowercased code as an Emoji and looks it up through GetEmoji. Every failure along that path
 * becomes an empty string, so a bad token simply vanishes from the text.
 */
using System.Collections.Generic;
using UnityEngine;

public static class EmojiList
{
    /// <summary>
    /// Filled only by the static constructor; an enum value with no entry here makes GetEmoji
    /// return an empty string.
    /// </summary>
    private static Dictionary<Emoji, string> _emoList;
    static EmojiList()
    {
        // Dictionary.Add throws on a duplicate key, so each Emoji value may appear only once
        // below; a repeat would make the type's initialization fail.
        _emoList = new Dictionary<Emoji, string>();
        _emoList.Add(Emoji.pickaxe, "⛏");
        _emoList.Add(Emoji.crossedfingers, "🤞");
        _emoList.Add(Emoji.hourglass, "⌛");
        _emoList.Add(Emoji.think, "🤔");
        _emoList.Add(Emoji.shrugm, "🤷\u200D♂\uFE0F");
        _emoList.Add(Emoji.shrugf, "🤷\u200D♀\uFE0F");
        _emoList.Add(Emoji.clock, "⏰");
        _emoList.Add(Emoji.fear, "😨");
        _emoList.Add(Emoji.fearscream, "😱");
        _emoList.Add(Emoji.free, "🆓");
        _emoList.Add(Emoji.party, "🎉");
        _emoList.Add(Emoji.gift, "🎁");
        _emoList.Add(Emoji.package, "📦");
        _emoList.Add(Emoji.hundred, "💯");
        _emoList.Add(Emoji.okay, "👌");
        _emoList.Add(Emoji.bicep, "💪");
        _emoList.Add(Emoji.fourclock, "🕓");
        _emoList.Add(Emoji.clover, "🍀");
        _emoList.Add(Emoji.scroll, "📜");
        _emoList.Add(Emoji.magicball, "🔮");
        _emoList.Add(Emoji.magem, "🧙\u200D♂\uFE0F");
        _emoList.Add(Emoji.magef, "🧙\u200D♀\uFE0F");
        _emoList.Add(Emoji.snowman, "☃\uFE0F");
        _emoList.Add(Emoji.snowflake, "❄\uFE0F");
        _emoList.Add(Emoji.crown, "👑");
        _emoList.Add(Emoji.hearta, "❤\uFE0F");
        _emoList.Add(Emoji.heartb, "💖");
        _emoList.Add(Emoji.heartpurple, "💜");
        _emoList.Add(Emoji.moneyface, "🤑");
        _emoList.Add(Emoji.moneybag, "💰");
        _emoList.Add(Emoji.gem, "💎");
        _emoList.Add(Emoji.sunglasses, "😎");
        _emoList.Add(Emoji.potato, "🥔");
        _emoList.Add(Emoji.fire, "🔥");
        _emoList.Add(Emoji.worldmap, "🗺\uFE0F");
        _emoList.Add(Emoji.arrowup, "⬆\uFE0F");
        _emoList.Add(Emoji.trophy, "🏆");
        _emoList.Add(Emoji.medalmilitary, "🎖\uFE0F");
        _emoList.Add(Emoji.medal, "🏅");
        _emoList.Add(Emoji.bomb, "💣");
        _emoList.Add(Emoji.skull, "💀");
        _emoList.Add(Emoji.skullbones, "☠\uFE0F");
        _emoList.Add(Emoji.fireworks, "🎆");
        _emoList.Add(Emoji.sparkler, "🎇");
        _emoList.Add(Emoji.alienmon, "👾");
        _emoList.Add(Emoji.lightbulb, "💡");
        _emoList.Add(Emoji.dice, "🎲");
        _emoList.Add(Emoji.medal1, "🥇");
        _emoList.Add(Emoji.medal2, "🥈");
        _emoList.Add(Emoji.medal3, "🥉");
        _emoList.Add(Emoji.collision, "💥");
        _emoList.Add(Emoji.shield, "🛡\uFE0F");
        _emoList.Add(Emoji.monocle, "🧐");
    }

    public static string GetEmoji (Emoji e)
    {
        if(_emoList.ContainsKey(e))
        {
            return _emoList[e];
        }
        else
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Given a code in the string, returns the corresponding emoji string, or an empty string if no match is found.
    /// </summary>
    /// <param name="emojiCode"></param>
    /// <returns></returns>
    public static string GetEmojiForCode(string emojiCode)
    {
        try
        {
            // A code like "fire/bomb" means either one, and only the chosen name is parsed.
            if (emojiCode.Contains("/"))
            {
                emojiCode = SelectEmojiOption(emojiCode);
            }

            // Lowercasing lets "FIRE" match the lowercase enum names. A null code throws at
            // Contains and an empty or unknown name throws here; the catch turns each of these
            // into an empty string.
            Emoji emoji = (Emoji)System.Enum.Parse(typeof(Emoji), emojiCode.ToLower());
            return GetEmoji(emoji);
        }
        catch
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Replaces all {[e_ Emojitype ]} with corresponding emojis.
    /// ex: "{[e_sunglasses]}" will be converted to "😎"
    /// </summary>
    /// <param name="s"></param>
    /// <returns></returns>
    public static string Emojify(string s)
    {
        if(string.IsNullOrEmpty(s))
        {
            return string.Empty;
        }
        // Caps the loop at 50 passes, so at most 50 tokens are replaced. A "{[e_" with no later
        // "]}" is found again on each pass, unchanged, until the cap ends the loop.
        int safetyMax = 50;
        for(int sIdx = s.IndexOf("{[e_"); sIdx >= 0 && safetyMax > 0; sIdx = s.IndexOf("{[e_"), --safetyMax)
        {
            int endBracket = s.IndexOf("]}", sIdx + 4);
            // The search starts at sIdx + 4, so any found index is above zero and this test only
            // means a closing bracket exists.
            if(endBracket > 0)
            {
                // For "Hi {[e_fire]}!", sIdx is 3 and endBracket is 11, so the code is the 4
                // characters from index 7, "fire". Remove then drops the 10-character token and
                // Insert puts the emoji at index 3.
                string emojiCode = s.Substring(sIdx + 4, (endBracket - sIdx) - 4);
                s = s.Remove(sIdx, (endBracket - sIdx) + 2);
                s = s.Insert(sIdx, EmojiList.GetEmojiForCode(emojiCode));
            }
        }

        return s;
    }

    private static string SelectEmojiOption(string emojiOptionString)
    {
        if(string.IsNullOrEmpty(emojiOptionString))
        {
            return string.Empty;
        }

        // Split keeps empty parts, so "fire/" can pick an empty option, which fails to parse and
        // yields no emoji.
        string[] emojiOptions = emojiOptionString.Split('/'); // the / separator is used for "or"
        int idx = 0;
        if(emojiOptions.Length > 1)
        {
            // With two options this returns 0 or 1.
            idx = Random.Range(0, emojiOptions.Length); // "< max" exclusive per unity reasons
        }

        if(idx < emojiOptions.Length) // I don't think idx can ever be higher than length.  But jic.
        {
            return emojiOptions[idx];
        }
        else
        {
            return string.Empty;
        }
    }
}
