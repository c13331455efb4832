/// <summary>
/// The four steps of the spiral search over the grid.
/// </summary>
public enum DirectionXY
{
	D_X_LEFT,
	D_Y_LEFT,
	D_X_RIGHT,
	D_Y_RIGHT
}
