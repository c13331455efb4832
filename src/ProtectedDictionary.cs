using System.Collections.Generic;

/// <summary>
/// Sid to count, with the counts kept XOR-masked in memory by the stock's key (KeyGenerator), as
/// Stock keeps its own; GetDictionary gives the plain counts.
/// </summary>
public class ProtectedDictionary
{
    readonly Dictionary<int, int> masked = new Dictionary<int, int>();
    readonly int XORKey = KeyGenerator.GenerateXORKey();

    /// <summary>
    /// A sid already held gets the count added to it.
    /// </summary>
    public void Add(int sid, int count)
    {
        int old;
        int plain = masked.TryGetValue(sid, out old) ? (old ^ XORKey) + count : count;
        masked[sid] = plain ^ XORKey;
    }

    public Dictionary<int, int> GetDictionary()
    {
        Dictionary<int, int> plain = new Dictionary<int, int>();
        foreach (var pair in masked)
            plain.Add(pair.Key, pair.Value ^ XORKey);
        return plain;
    }
}
