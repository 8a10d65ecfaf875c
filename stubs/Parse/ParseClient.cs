// Stand-in for the Parse SDK's ParseClient: no Parse server is contacted, so Initialize has nothing to set up.
namespace Parse {
	public static class ParseClient {
		public struct Configuration {
			public string ApplicationId { get; set; }
			public string WindowsKey { get; set; }
			public string Server { get; set; }
		}

		public static void Initialize(Configuration configuration) {
		}
	}
}
