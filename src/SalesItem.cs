/// <summary>
/// An offer the player was shown: its sid, the game data section it stands in ("actions",
/// "sales", "bigsale", "bulks"), when it was first offered and whether it was bought. The sales
/// archives are saved with the user's data.
/// </summary>
public class SalesItem
{
    public string sid;
    public string type;
    public int startTime;
    public bool buyed;
}
