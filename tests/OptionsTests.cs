/*
 * Drives the options screen through a started game session by pressing named buttons. It checks
 * the water toggle's label, its DesiredWater pref and which child pieces the live lake background
 * has, and that the choice survives TestGame.Restart. It also checks that the credits' banner
 * boats follow the menu boats in a fixed order and on given lanes. LakePieces and Banners read the
 * scene directly through FindObjectsOfType.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class OptionsTests
{
	[Fact]
	public void WaterToggleSwapsTheWaterPiecesCreditsSailAndLeavingReturnsToTheMenu()
	{
		GameSession game = TestGame.Start(("TutorialLevelPlayed", 1));
		game.Press("Options");
		Assert.Equal(LevelControllerScript.State.OptionsScreen, game.State());
		Assert.Contains("Water effects: off", game.VisibleTexts());
		// Water starts off, with the low quality set of lake pieces.
		Assert.Equal("LowQualityWater StillWater Shore", LakePieces());

		game.Press("ToggleWaterButton");
		Assert.Contains("Water effects: on", game.VisibleTexts());
		Assert.Equal(1, PlayerPrefs.GetInt("DesiredWater"));
		// Turning water on swaps the lake's children for the high quality set, while Shore is in
		// both.
		Assert.Equal("HighQualityWater Ripples Shore", LakePieces());

		game.Press("ShowCredits");
		Assert.Equal(LevelControllerScript.State.Frontend, game.State());
		// Credits return to Frontend at once, but its banner boat may take up to 3 s to appear.
		Assert.True(game.WaitUntil(() => Banners().Contains("Credits"), 3.0f));

		game.Press("Options");
		game.Press("LeaveOptionsScreen");
		Assert.Equal(LevelControllerScript.State.Frontend, game.State());
		game.NoExceptions();
	}

	[Fact]
	public void TheWaterSettingIsKeptAcrossARestartAndTurnsOffAgain()
	{
		GameSession game = TestGame.Start(("TutorialLevelPlayed", 1));
		game.Press("Options");
		game.Press("ToggleWaterButton");

		// Restart gives a new session, which replaces the old one. The high quality lake right
		// after it shows the saved pref was read at start.
		game = TestGame.Restart();
		Assert.Equal("HighQualityWater Ripples Shore", LakePieces());
		game.Press("Options");
		Assert.Contains("Water effects: on", game.VisibleTexts());

		game.Press("ToggleWaterButton");
		Assert.Contains("Water effects: off", game.VisibleTexts());
		Assert.Equal(0, PlayerPrefs.GetInt("DesiredWater"));
		Assert.Equal("LowQualityWater StillWater Shore", LakePieces());
		game.NoExceptions();
	}

	[Fact]
	public void CreditsRushOffTheMenuBoatsSailInOrderOnTheirLanesThenTheMenuBoatsReturn()
	{
		GameSession game = TestGame.Start(("TutorialLevelPlayed", 1));
		game.Press("Options");
		// The menu's banner boats must already be on the water so that their rush off can be
		// checked when credits are tapped.
		Assert.True(game.WaitUntil(() => Banners().Contains("Skim the lake"), 5.0f));
		Object[] menuBoats = Object.FindObjectsOfType(typeof(BannerBoatScript));
		Assert.NotEmpty(menuBoats);
		Assert.True(game.Tap("ShowCredits"));
		foreach (BannerBoatScript b in menuBoats)
		{
			// A single tap must raise every menu boat's speed to at least its own rush off speed.
			Assert.True(b.m_speed >= b.m_rushOffSpeed, "a menu boat did not rush off");
		}

		// Each new boat in order, on its own lane, then the menu boats again.
		HashSet<Object> known = new HashSet<Object>(menuBoats);
		// The known set starts with the menu boats, so known.Add is true only for a boat not seen
		// before, and its text and lane are recorded once.
		List<string> seen = new List<string>();
		Dictionary<string, float> lanes = new Dictionary<string, float>();
		game.WaitUntil(() =>
		{
			foreach (BannerBoatScript b in Object.FindObjectsOfType(typeof(BannerBoatScript)))
			{
				if (known.Add(b))
				{
					seen.Add(b.m_nameText.text);
					lanes[b.m_nameText.text] = b.transform.position.z;
				}
			}
			// Stops at five new boats: four credits banners, then Skim the lake as the menu boats
			// come back.
			return seen.Count == 5;
		}, 30.0f);
		Assert.Equal(new string[] { "Credits", "Game design", "Code", "Art and sound", "Skim the lake" }, seen);
		// Lanes are compared with SceneBuilder.LaneZ to 3 decimal places: Credits on lane 9, Art
		// and sound on lane 3.
		Assert.Equal(SceneBuilder.LaneZ(9), lanes["Credits"], 3);
		Assert.Equal(SceneBuilder.LaneZ(3), lanes["Art and sound"], 3);
		game.NoExceptions();
	}

	/// <summary>
	/// The child pieces of the lake scenery now up.
	/// </summary>
	static string LakePieces()
	{
		foreach (BackgroundObjectScript bos in Object.FindObjectsOfType(typeof(BackgroundObjectScript)))
		{
			// A lake that is moving off or marked for destruction is skipped, so during a swap the
			// new lake is the one read.
			if (bos.name == "LakeBackground" && bos.GetCurrentState() != BackgroundObjectScript.State.MovingOff && !bos.ToBeDestroyed())
			{
				List<string> names = new List<string>();
				for (int i = 0; i < bos.transform.childCount; i++)
				{
					names.Add(bos.transform.GetChild(i).name);
				}
				return string.Join(" ", names);
			}
		}
		// An empty string when no live lake is found, which makes the equality checks fail.
		return "";
	}

	static List<string> Banners()
	{
		List<string> names = new List<string>();
		foreach (BannerBoatScript b in Object.FindObjectsOfType(typeof(BannerBoatScript)))
		{
			names.Add(b.m_nameText.text);
		}
		return names;
	}
}
