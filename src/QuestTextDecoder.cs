/// <summary>
/// Turns a quest id into the text of its tip: the quest's own tip text when the locale has one,
/// else its first mission's description.
/// </summary>
public static class QuestTextDecoder
{
    public static string GetTipText(string questId)
    {
        string key = "quests:" + questId + ":tip";
        if (Lang.localeDictionary.ContainsKey(key))
            return Lang.localeDictionary[key];
        return Locale.__e("quests:" + questId + ":missions:1:description");
    }
}
