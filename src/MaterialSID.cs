/// <summary>
/// Sids of materials the code names, the same values as Sid's.
/// </summary>
public enum MaterialSID
{
    energy = Sid.Energy
}
