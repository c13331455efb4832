/*
 * Eagerly created singleton that exposes the fixed key names for request fields: controller,
 * action, user, world, sid, id and mID. Each getter returns a constant literal, so each key string
 * is defined in one place.
 */
namespace Networking.Managers
{
	/// <summary>
	/// Server fields manager.
	/// </summary>
	public class ServerFieldsManager
	{

		/// <summary>
		/// Singleton
		/// </summary>
		private static readonly ServerFieldsManager instance;

		static ServerFieldsManager()
		{
			instance = new ServerFieldsManager();
		}

		private ServerFieldsManager()
		{
		}

		public static ServerFieldsManager Instance
		{
			get{ return instance; }
		}

		public string ControllerName
		{
			get{ return "ctr"; }
		}

		public string ActionName
		{
			get{ return "act"; }
		}

		public string UIdName
		{
			get{ return "uID"; }
		}

		public string WIdName
		{
			get{ return "wID"; }
		}

		public string SIdName
		{
			get{ return "sID"; }
		}

		public string IdName
		{
			get{ return "id"; }
		}

		public string MIdName
		{
			get{ return "mID"; }
		}
	}
}
