/// <summary>
/// Carries what one scene load hands to the next, in memory, so it outlives a load and even a wipe
/// of the prefs (a save pulled from the server wipes them before the scene reloads).
/// NeedFirstStart: 1 asks the next load to start as a first start, -1 once it has been read, 0 at
/// launch. MessageInLoadScreen: the text of the loading screen of the travel in progress.
/// </summary>
public class TimeTraveler
{
    private static readonly TimeTraveler _instance = new TimeTraveler();

    public int NeedFirstStart;
    public string MessageInLoadScreen = string.Empty;

    public static TimeTraveler instance
    {
        get { return _instance; }
    }
}
