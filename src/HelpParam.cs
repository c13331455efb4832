/*
 * Holds the parameters of one quest help request and turns them into a single debug line.
 */
using System.Collections.Generic;

public class HelpParam
{
    public string controller;
    public string eventStr;
    public SearchStage.FindType find;
    public IMissionItem mission;
    public bool FindInAllZones;

    /// <summary>
    /// Lists target sids and then map sids, each followed by a semicolon. Targets 5 and 7 with map
    /// 9 give "5;7; Map:9;". The mission must be set before this is called.
    /// </summary>
    public string ToString()
    {
        List<int> targs = mission.GetTargetSid();
        List<int> Maps = mission.GetOnMapSid();
        string match = string.Empty;
        foreach(int val in targs)
        {
            match += val.ToString() + ";";
        }
        match += " Map:";
        foreach(int val in Maps)
        {
            match += val.ToString() + ";";
        }
        return "controller " + controller + " event " + eventStr + " find " + find.ToString() + " mission " + match;
    }
}
