using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// Knows on which territory (world sid) each producer stands, from Data/TerritoryProducers:
/// {"world sid": [producer sids]}.
/// </summary>
public class TerritoryManager
{
    private static TerritoryManager _instance;

    private readonly Dictionary<string, string> territoryOfProducer = new Dictionary<string, string>();

    public static TerritoryManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = new TerritoryManager();
            return _instance;
        }
    }

    private TerritoryManager()
    {
        TextAsset asset = Resources.Load<TextAsset>("Data/TerritoryProducers");
        if (asset == null)
            return;
        JsonData data = JsonMapper.ToObject(asset.text);
        foreach (string territory in data.Keys)
        {
            // A producer on several territories is found on the first one listed.
            for (int i = 0; i < data[territory].Count; i++)
            {
                string producer = data[territory][i].ToString();
                if (!territoryOfProducer.ContainsKey(producer))
                    territoryOfProducer.Add(producer, territory);
            }
        }
    }

    /// <summary>
    /// The territory where the producer of a material stands; null when no territory has it.
    /// </summary>
    public string TerritoryOfMat(string producerSid)
    {
        string territory;
        return territoryOfProducer.TryGetValue(producerSid, out territory) ? territory : null;
    }
}
