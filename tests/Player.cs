using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the game as a player does: the host's scenes from Title, typed commands, saved data of the test's own
static class Player
{
	static StringWriter output;

	// A first launch, or a launch that finds the data saved before; gives what the launch printed
	public static string Start(bool firstLaunch = true)
	{
		if (firstLaunch)
		{
			Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.GetTempFileName());
		}
		Console.SetOut(output = new StringWriter());
		UnityEngine.Random.InitState(7);
		Host.Start();
		return output.ToString();
	}

	// Runs the commands and gives what they printed
	public static string Run(params string[] lines)
	{
		int start = output.GetStringBuilder().Length;
		foreach (string line in lines)
		{
			Host.Run(line);
		}
		return output.ToString().Substring(start);
	}

	public static string Shown => Run("show");

	// From Title through the garage and the locations into a run
	public static void Drive(string location = "Town")
	{
		Run("click ButtonNextClick", "frames 1", "click ButtonNextClick", "frames 1", "click " + location + "/btnGoToScene", "frames 1");
	}

	// Steers off the road until the game-over window shows
	public static void LeaveRoad()
	{
		Run("tilt 1", "frames 900");
		Assert.Contains("gameOverWindow", Shown);
	}

	public static int ZombiesActive => Engine.Objects.Count(g => g.activeInHierarchy && g.GetComponent<Zombie>() != null);
}
