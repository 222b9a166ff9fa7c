using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

/// <summary>
/// Plays the game from typed commands, one per line on standard input:
///   tap NAME                        touch the visible button NAME
///   swipe X0 Y0 X1 Y1 [SECONDS [BEND]]  drag in screen pixels (origin bottom left), bowed by BEND
///   wait SECONDS                    let the game run
///   show                            print the game's state, texts, buttons, boats
///   quit
/// After each command it prints what changed; on quit (or the end of input), the analytics calls
/// that closing the game led to. PlayerPrefs are kept in the file named by PLAYERPREFS_FILE, by
/// default playerprefs.txt in the current directory.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PLAYERPREFS_FILE")))
		{
			Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(Directory.GetCurrentDirectory(), "playerprefs.txt"));
		}
		Console.WriteLine("PlayerPrefs file: " + Environment.GetEnvironmentVariable("PLAYERPREFS_FILE"));

		GameSession session = new GameSession();
		Snapshot before = new Snapshot(session);
		bool up = session.Start();
		Console.WriteLine(up ? "The menu is up." : "The menu did not come up.");
		Report(session, before, true);

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
			{
				continue;
			}
			Console.WriteLine("> " + line.Trim());
			string command = words[0].ToLowerInvariant();
			if (command == "quit")
			{
				break;
			}
			before = new Snapshot(session);
			string error = Run(session, command, words);
			if (error != null)
			{
				Console.WriteLine(error);
			}
			else if (command == "show")
			{
				Console.WriteLine(session.Show());
			}
			Report(session, before, command != "show");
		}
		foreach (string call in session.Quit())
		{
			Console.WriteLine("  analytics: " + call);
		}
		Report(session, before, false);
	}

	/// <summary>
	/// Carries out one command; returns why it could not, or null.
	/// </summary>
	static string Run(GameSession session, string command, string[] words)
	{
		float[] n = new float[words.Length - 1];
		if (command == "swipe" || command == "wait")
		{
			for (int i = 1; i < words.Length; i++)
			{
				if (!float.TryParse(words[i], NumberStyles.Float, CultureInfo.InvariantCulture, out n[i - 1]))
				{
					return "cannot read '" + words[i] + "' as a number; nothing done";
				}
			}
		}
		switch (command)
		{
			case "tap":
				if (words.Length != 2)
				{
					return "usage: tap NAME";
				}
				if (!session.Tap(words[1]))
				{
					return session.LastMessage + "; nothing done";
				}
				session.Settle(4.0f);
				return null;
			case "swipe":
				if (n.Length < 4 || n.Length > 6)
				{
					return "usage: swipe X0 Y0 X1 Y1 [SECONDS [BEND]]";
				}
				session.Swipe(n[0], n[1], n[2], n[3], n.Length > 4 ? n[4] : 0.3f, n.Length > 5 ? n[5] : 0.0f);
				return null;
			case "wait":
				if (n.Length != 1 || n[0] < 0)
				{
					return "usage: wait SECONDS";
				}
				session.Wait(n[0]);
				return null;
			case "show":
				return (n.Length == 0) ? null : "usage: show";
		}
		return "unknown command '" + command + "' (tap, swipe, wait, show, quit); nothing done";
	}

	/// <summary>
	/// Prints the values that changed, texts and buttons that appeared, and new exceptions.
	/// </summary>
	static void Report(GameSession session, Snapshot before, bool changes)
	{
		if (changes)
		{
			Snapshot after = new Snapshot(session);
			foreach (KeyValuePair<string, string> kv in after.Values)
			{
				string old;
				before.Values.TryGetValue(kv.Key, out old);
				if (old != kv.Value)
				{
					Console.WriteLine("  " + kv.Key + ": " + (old ?? "-") + " -> " + kv.Value);
				}
			}
			foreach (string m in after.Missions)
			{
				if (!before.Missions.Contains(m))
				{
					Console.WriteLine("  mission: " + m);
				}
			}
			foreach (string t in after.Texts)
			{
				if (!before.Texts.Contains(t))
				{
					Console.WriteLine("  shows: " + t);
				}
			}
			if (string.Join(" ", after.Buttons) != string.Join(" ", before.Buttons))
			{
				Console.WriteLine("  buttons: " + string.Join(" ", after.Buttons));
			}
		}
		foreach (string title in session.NewRatingPrompts())
		{
			Console.WriteLine("  rating prompt: " + title);
		}
		foreach (string e in session.NewExceptions())
		{
			Console.WriteLine("  EXCEPTION " + e);
		}
	}

	class Snapshot
	{
		public Dictionary<string, string> Values;
		public List<string> Missions;
		public List<string> Texts;
		public List<string> Buttons;

		public Snapshot(GameSession session)
		{
			bool started = session.Level != null;
			Values = started ? session.Values() : new Dictionary<string, string>();
			Missions = started ? session.ActiveMissions() : new List<string>();
			Texts = started ? session.VisibleTexts() : new List<string>();
			Buttons = started ? session.VisibleButtons() : new List<string>();
		}
	}
}
