/*
 * Carries the arguments for a help or search action: quest id, JSON data, unit, collect and
 * do-not-open flags, a nested OnHelpParameterNew, and a full-map flag.
 */
using System.Text;
using LitJson;
using UnityEngine;

public class OnHelpParameter
{
    public string QuestID { get; set; }
    public JsonData jsonData { get; set; }
    public Unit Unit { get; set; }
    public bool Collect { get; set; }
    public bool DoNotOpen { get; set; }

    public OnHelpParameterNew HelpParam { get; set; }
    public bool SearchOnFullMap { get; set; }
    
    /// <summary>
    /// Prints only QuestID, jsonData, Unit and Collect, each on its own line.
    /// </summary>
    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("\nQuestID:" + QuestID);
        sb.Append("\njsonData:" + jsonData);
        sb.Append("\nUnit:" + Unit);
        sb.Append("\nCollect:" + Collect);

        return sb.ToString();
    }
}
