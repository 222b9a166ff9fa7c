using System;
using System.IO;
using UnityEngine;
using Xunit;

public class StatsManagerTests
{
	[Fact]
	public void KeepsValuesInMemoryUntilSavedThroughGameData()
	{
		// Each run gets its own empty prefs file, named by a new Guid.
		string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", file);
		try
		{
			Engine.Reset();
			StatsManager stats = StatsManager.GetInstance();
			stats.LoadAllStats();
			stats.SetStat(StatId.TotalScore, 5);
			stats.IncrementStat(StatId.TotalScore, 3);

			Assert.Equal(8, stats.GetStatValue(StatId.TotalScore));
			// Before SaveAllStats the value lives only in memory, so PlayerPrefs still gives its
			// default 0.
			Assert.Equal(0, PlayerPrefs.GetInt("Stat:" + (int)StatId.TotalScore, 0));

			stats.SaveAllStats();
			// Resetting before reloading makes the asserts below read back what was saved: 5 set
			// plus 3 added is 8.
			Engine.Reset();
			stats.LoadAllStats();

			Assert.Equal(8, PlayerPrefs.GetInt("Stat:" + (int)StatId.TotalScore, 0));
			Assert.Equal(8, stats.GetStatValue(StatId.TotalScore));
		}
		finally
		{
			// The variable is cleared before the final reset so later tests do not use this file.
			Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", null);
			Engine.Reset();
			File.Delete(file);
		}
	}
}
