/// <summary>The cloud over a field (FieldTile): what the field grows and when it is ready.</summary>
public class FieldTileSample : Cloud
{
}
