/// <summary>
/// A unit's storage type name ("feeder", "building"...), read from the storage catalogue and kept
/// as the unit's type text.
/// </summary>
public struct SourceType
{
    readonly string name;

    SourceType(string name)
    {
        this.name = name;
    }

    public static explicit operator SourceType(string name)
    {
        return new SourceType(name);
    }

    public static implicit operator string(SourceType type)
    {
        return type.name;
    }

    public override string ToString()
    {
        return name;
    }
}
