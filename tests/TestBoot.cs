using System;
using System.IO;
using Xunit;

// The engine is global: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game the way the host does, on a save folder of the test's own.
/// </summary>
public static class TestBoot
{
	public static string NewSaveDir()
	{
		return Path.Combine(Path.GetTempPath(), "driveline-tests", Guid.NewGuid().ToString("N"));
	}

	public static GameManager Start(string saveDir)
	{
		return GameHost.Boot(GameHost.FindDataDir(), saveDir);
	}
}
