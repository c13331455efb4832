namespace PlaceHolders
{
	/// <summary>The fixed colours a debug grid paints cells with (DrawGridCell's atlas tiles 0 to 3).</summary>
	public enum ColorOfGrid
	{
		Green,
		Red,
		Purple,
		Yellow
	}
}
