// Stand-in for the Parse SDK's ParseClient: Initialize keeps the configuration; no Parse server is contacted.
namespace Parse {
	public static class ParseClient {
		public struct Configuration {
			public string ApplicationId { get; set; }
			public string WindowsKey { get; set; }
			public string Server { get; set; }
		}

		public static Configuration CurrentConfiguration { get; private set; }

		public static void Initialize(Configuration configuration) {
			CurrentConfiguration = configuration;
		}
	}
}
