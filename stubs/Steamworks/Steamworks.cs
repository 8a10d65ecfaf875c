// Stand-in for Steamworks.NET (the Steam client API): the Steam client is not running here, so nothing initialises and no callback arrives.
namespace Steamworks {
	public static class SteamAPI {
		// Init attaches to a running Steam client; there is none.
		public static bool Init() {
			return false;
		}
	}

	public struct CSteamID {
		public ulong m_SteamID;

		public CSteamID(ulong id) {
			m_SteamID = id;
		}

		public static readonly CSteamID Nil = new CSteamID(0);

		public override string ToString() {
			return m_SteamID.ToString();
		}
	}

	// Without a client there is no signed-in user: an empty name and the nil id.
	public static class SteamFriends {
		public static string GetPersonaName() {
			return string.Empty;
		}
	}

	public static class SteamUser {
		public static CSteamID GetSteamID() {
			return CSteamID.Nil;
		}
	}

	public struct MicroTxnAuthorizationResponse_t {
		public ulong m_ulOrderID;
		public byte m_bAuthorized;
	}

	// A registered callback waits for the client to dispatch its message; with no client it is never called.
	public class Callback<T> {
		public delegate void DispatchDelegate(T param);

		public static Callback<T> Create(DispatchDelegate func) {
			return new Callback<T>();
		}
	}
}
