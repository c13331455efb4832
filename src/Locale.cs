/// <summary>
/// A text with its arguments put in: the locale's text for the key (a text that is no key, such as
/// one already taken from Lang.localeDictionary, is used as it is), each "%s" in turn replaced by
/// the next argument.
/// </summary>
public class Locale
{
    public static string __e(string key, params string[] args)
    {
        string text;
        if (!Lang.localeDictionary.TryGetValue(key, out text))
            text = key;
        if (args == null)
            return text;

        int at = 0;
        foreach (string arg in args) {
            int mark = text.IndexOf("%s", at, System.StringComparison.Ordinal);
            if (mark < 0)
                break;
            text = text.Substring(0, mark) + arg + text.Substring(mark + 2);
            at = mark + (arg ?? string.Empty).Length;
        }
        return text;
    }
}
