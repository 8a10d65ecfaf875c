using System;
using System.IO;
using UnityEngine;
using Xunit;

// Engine state is global: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test class: each test starts from an empty engine, no listeners and no saved prefs.
/// </summary>
public abstract class GameTest : IDisposable {

	protected GameTest () {
		PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "game-tests-prefs-" + Environment.ProcessId + ".json");
		Reset();
	}

	public virtual void Dispose () {
		Reset();
	}

	static void Reset () {
		EngineHost.Reset();
		Messenger.Cleanup();
		PlayerPrefs.DeleteAll();
		ConfigurationCommand.initial = true;
	}
}
