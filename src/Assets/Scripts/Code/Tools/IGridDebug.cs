using PlaceHolders;

namespace Assets.Scripts.Code.Tools
{
	/// <summary>A grid drawn for debugging: a cell can be painted in one of the fixed colours.</summary>
	public interface IGridDebug
	{
		void SetColorNode(int i, int j, ColorOfGrid color);
	}
}
