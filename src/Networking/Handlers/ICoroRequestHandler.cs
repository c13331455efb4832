using System.Collections.Generic;
using Networking.Data;

namespace Networking.Handlers
{
	/// <summary>
	/// Sends a built request with its controller and action names and waits for the reply.
	/// </summary>
	public interface ICoroRequestHandler
	{
		void StartWebRequest(Dictionary<string, string> actionDic, IControllerData controllerData);
	}
}
