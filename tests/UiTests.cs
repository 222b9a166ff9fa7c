using System.Reflection;
using UnityEngine;
using Xunit;

public class UiTests
{
	[Fact]
	public void ElementsArePlacedByScreenFractionAndDrawnWithTheFontOfTheirSize()
	{
		GameSession game = TestGame.Start(("TutorialLevelPlayed", 1));
		// Play: 0.24 x 0.1 of the 960 x 640 screen, centred at (0.5, 0.62).
		UIElementScript play = Element("FrontendMenu", "Play");
		Assert.Equal(new Rect(364.8f, 364.8f, 230.4f, 64.0f), RectOf(play));
		Assert.Contains(GUI.Drawn, d => d.position == RectOf(play) && d.texture != null);
		Assert.Equal("UIFont24", FontOf(play));
		Assert.Equal("UIFont48", FontOf(Element("FrontendMenu", "Title")));

		// A piece inside another element: its y offset is scaled by the aspect (0.07 x 1.5).
		game.Press("Shop");
		UIElementScript price = Element("ShopScreen", "PriceText");
		Assert.Equal(new Vector2(192.0f, 323.2f), RectOf(price).center);
		Assert.Equal("$0.99", price.m_text);
		game.NoExceptions();
	}

	[Fact]
	public void KeepAspectElementsStaySquareOthersStretchWithTheScreen()
	{
		GameSession game = TestGame.Start(("TutorialLevelPlayed", 1));
		game.ToPlaying();
		game.Wait(1.0f);
		Rect stone = RectOf(Element("StoneCounter(Clone)", "Stone1"));
		Assert.Equal(28.8f, stone.width, 3);
		Assert.Equal(28.8f, stone.height, 3);
		Rect pause = RectOf(Element("InGamePauseButton(Clone)", "InGamePauseButton(Clone)"));
		Assert.Equal(96.0f, pause.width, 3);
		Assert.Equal(57.6f, pause.height, 3);
		game.NoExceptions();
	}

	[Fact]
	public void ElementsAreDrawnInDepthOrderNotInTheOrderTheyWereMade()
	{
		// Leaving the options while the water wipe comes on: the menu is made behind the wipe,
		// after it, and is still drawn under it.
		GameSession game = TestGame.Start(("TutorialLevelPlayed", 1));
		game.Press("Options");
		Assert.True(game.Tap("ToggleWaterButton"));
		Assert.True(game.Tap("LeaveOptionsScreen"));
		Assert.True(game.WaitUntil(() => GUI.Drawn.Exists(d => d.text == "Play"), 3.0f));
		Assert.NotNull(Object.FindObjectOfType(typeof(WhiteOutScreenScript)));
		int play = GUI.Drawn.FindIndex(d => d.text == "Play");
		int strip = GUI.Drawn.FindIndex(d => d.position.height == Screen.height);
		Assert.True(strip > play, "the menu was drawn over the wipe");
		game.NoExceptions();
	}

	[Fact]
	public void FontsAreTheExactSizeElseTheLargestBelowElseTheFirstListed()
	{
		TestGame.Start();
		UIDrawControllerScript draw = UIDrawControllerScript.GetInstance();
		Assert.Equal("UIFont24", draw.GetFont(24).name);
		Assert.Equal("UIFont32", draw.GetFont(40).name);
		Assert.Equal("UIFont16", draw.GetFont(8).name);
	}

	[Fact]
	public void ButtonsArePressedOnlyByAShortTapInsideTheirRectangle()
	{
		GameSession game = TestGame.Start(("TutorialLevelPlayed", 1));
		// Play spans x 364.8..595.2 and, from the bottom, y 211.2..275.2.
		Touch(game, 364.0f, 240.0f, 0.1f);
		Touch(game, 596.0f, 240.0f, 0.1f);
		Touch(game, 480.0f, 210.4f, 0.1f);
		Touch(game, 480.0f, 276.0f, 0.1f);
		Touch(game, 480.0f, 240.0f, 0.7f);
		Assert.Equal(LevelControllerScript.State.Frontend, game.State());

		Touch(game, 365.0f, 274.5f, 0.1f);
		Assert.Equal(LevelControllerScript.State.UpgradesScreen, game.State());
		game.NoExceptions();
	}

	[Fact]
	public void TheDeviceProfileCameraAndFontsAreChosenForTheScreen()
	{
		TestGame.Start(("TutorialLevelPlayed", 1));
		Assert.Equal(25, DeviceManagerScript.GetInstance().GetOptions().numTrailParticlesPercentage);
		Assert.Equal(60.0f, Camera.main.fieldOfView);

		// 4:3 and too tall for the profile: the default options and the 4:3 camera.
		StartAt(1024, 768);
		Assert.Equal(50, DeviceManagerScript.GetInstance().GetOptions().numTrailParticlesPercentage);
		Assert.Equal(55.0f, Camera.main.fieldOfView);
		Assert.Equal(new Vector3(0.0f, 5.5f, -10.0f), Camera.main.transform.position);
		Assert.Equal("UIFont48", FontOf(Element("FrontendMenu", "Title")));

		// Narrower than 960: the small font set, whose largest is 24.
		StartAt(800, 480);
		Assert.Equal(50, DeviceManagerScript.GetInstance().GetOptions().numTrailParticlesPercentage);
		Assert.Equal(60.0f, Camera.main.fieldOfView);
		Assert.Equal("UIFont24", FontOf(Element("FrontendMenu", "Title")));
		Assert.Equal(new Rect(304.0f, 273.6f, 192.0f, 48.0f), RectOf(Element("FrontendMenu", "Play")));
	}

	/// <summary>
	/// The game run to its menu on a screen of another size.
	/// </summary>
	static void StartAt(int width, int height)
	{
		Assert.True(new GameSession().Start(width, height), "the menu did not come up");
	}

	/// <summary>
	/// Touches down at (x, y), screen pixels from the bottom left, holds, lifts, and waits for the
	/// button, shrunk while held, to grow back.
	/// </summary>
	static void Touch(GameSession game, float x, float y, float seconds)
	{
		Input.SetMousePosition(new Vector3(x, y, 0.0f));
		Input.SetMouseButton(0, true);
		game.Wait(seconds);
		Input.SetMouseButton(0, false);
		game.Wait(1.0f);
	}

	static UIElementScript Element(string root, string name)
	{
		foreach (UIElementScript ui in Object.FindObjectsOfType(typeof(UIElementScript)))
		{
			if (ui.name == name && ui.transform.root.name == root)
			{
				return ui;
			}
		}
		Assert.Fail("no element " + root + "/" + name);
		return null;
	}

	static Rect RectOf(UIElementScript ui)
	{
		return (Rect)Field(ui, "m_rect");
	}

	static string FontOf(UIElementScript ui)
	{
		return ((GUIStyle)Field(ui, "m_style")).font.name;
	}

	static object Field(UIElementScript ui, string name)
	{
		return typeof(UIElementScript).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ui);
	}
}
