/*
 * Starts the game with no stored options, or with a saved music volume, and reads the menu through
 * the session's visible buttons and texts. Music is checked two ways: the 0 to 100 integer under
 * Option:MusicVolume, and the 0 to 1 volume of the atmosphere source that is playing a clip. A
 * stored 50 therefore plays at 0.5.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The menu as the game starts, and its music button.
/// </summary>
public class MenuTests
{
	[Fact]
	public void FirstLaunchShowsTheTutorialMenuWithBannerBoatsCrossing()
	{
		GameSession game = TestGame.Start();

		Assert.Equal(LevelControllerScript.State.Frontend, game.State());
		Assert.Equal(new[] { "MusicVolumeButton", "Play", "Shop", "Options" }, game.VisibleButtons());
		Assert.Contains("Stone Skimmer - tap Play to learn", game.VisibleTexts());

		BannerBoatScript banner = (BannerBoatScript)Object.FindObjectOfType(typeof(BannerBoatScript));
		Assert.NotNull(banner);
		float startX = banner.transform.position.x;
		float lastX = startX;
		bool gone = game.WaitUntil(() =>
		{
			// Until the boat compares equal to null, its x is kept each frame, so lastX ends as
			// its position just before it went.
			if (banner == null)
			{
				return true;
			}
			lastX = banner.transform.position.x;
			return false;
		}, 30.0f);

		// It sails out of sight on the far side, the mirror of where it came in.
		Assert.True(gone, "the banner boat is still at x " + lastX);
		// For example, coming in at x -12 and leaving at 12.2 sums to 0.2, inside 0.5. The exit
		// mirrors the entry across x = 0.
		Assert.True(Mathf.Abs(startX + lastX) < 0.5f, "came in at x " + startX + ", left at x " + lastX);
		game.NoExceptions();
	}

	[Fact]
	public void MusicButtonTurnsTheMusicOffAndOnAgain()
	{
		GameSession game = TestGame.Start();
		Assert.Equal(1.0f, MusicVolume());

		game.Press("MusicVolumeButton");
		Assert.Equal(0, PlayerPrefs.GetInt("Option:MusicVolume", -1));
		Assert.Equal(0.0f, MusicVolume());

		game.Press("MusicVolumeButton");
		Assert.Equal(100, PlayerPrefs.GetInt("Option:MusicVolume", -1));
		Assert.Equal(1.0f, MusicVolume());
		game.NoExceptions();
	}

	[Fact]
	public void SavedMusicVolumeIsPlayedAndAnyVolumeButOffTogglesToOff()
	{
		GameSession game = TestGame.Start(("Option:MusicVolume", 50));
		Assert.Equal(0.5f, MusicVolume());

		// A saved 50 is not off, so one press turns the music off rather than up to full.
		game.Press("MusicVolumeButton");
		Assert.Equal(0, PlayerPrefs.GetInt("Option:MusicVolume", -1));
		Assert.Equal(0.0f, MusicVolume());
		game.NoExceptions();
	}

	/// <summary>
	/// The volume of the music the atmosphere is playing.
	/// </summary>
	static float MusicVolume()
	{
		AtmosphereControllerScript atmosphere = (AtmosphereControllerScript)Object.FindObjectOfType(typeof(AtmosphereControllerScript));
		foreach (AudioSource source in atmosphere.GetComponents<AudioSource>())
		{
			if (source.isPlaying && source.clip != null)
			{
				return source.volume;
			}
		}
		// Gives -1 when no source is playing a clip, a value that no assertion here accepts.
		return -1.0f;
	}
}
