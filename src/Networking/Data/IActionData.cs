using System.Collections.Generic;

namespace Networking.Data
{
	/// <summary>
	/// The fields of one action's request, by their wire names.
	/// </summary>
	public interface IActionData
	{
		Dictionary<string, string> GetDictionary();
	}
}
