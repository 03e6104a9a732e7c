/*
 * Checks the game end to end through the start's Host: each test writes any PlayerPrefs lines it
 * needs, builds the scene with seed 1, runs a first frame, then clicks Play's buttons, drags
 * blocks and runs frames. SetBoard renames the dealt blocks to place chosen colours, and Broken
 * finds those destroyed since, because a destroyed Transform compares equal to null. Sounds, ads,
 * URLs and the leaderboard are checked in the console text, which the constructor captures and
 * Dispose restores.
 */
using System;
using System.IO;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

// Each test builds the start's scene on a fresh engine and fresh PlayerPrefs, and plays through
// Play's buttons and the mouse, as the start does. Tests run one at a time: the engine is static.
public class PlayTests : IDisposable
{
	private readonly StringWriter output = new StringWriter();
	private readonly TextWriter console = Console.Out;

	public PlayTests()
	{
		// Deletes saved settings, so one test's best score or volumes cannot reach the next.
		File.Delete(PlayerPrefs.path);
		Console.SetOut(output);
	}

	public void Dispose()
	{
		Console.SetOut(console);
		// isOnline is static and one test turns it off.
		Advertisement.isOnline = true;
	}

	private static Play Start(string prefs = null)
	{
		if (prefs != null)
			File.WriteAllText(PlayerPrefs.path, prefs);
		Play play = Host.Build(1);
		Engine.Frame();
		return play;
	}

	private static Play NewGame(string prefs = null)
	{
		Play play = Start(prefs);
		Host.Click(play, "PlayButton");
		Host.Settle();
		return play;
	}

	private static Transform[] Blocks(Play play)
	{
		// Assumes each anchor holds exactly one block; an empty anchor makes GetChild throw.
		return play.position_num.Select(anchor => anchor.GetChild(0)).ToArray();
	}

	// No two neighbours alike (colour (col + 2 row) % 4), then the given cells (row * 6 + col) renamed.
	// With 5 at cells 0, 1 and 8, dragging column 2 down one cell lines up 5 5 5 on row 0.
	private static void SetBoard(Play play, string cells = "0=5 1=5 8=5")
	{
		Transform[] blocks = Blocks(play);
		for (int i = 0; i < 36; i++)
			blocks[i].name = ((i % 6 + 2 * (i / 6)) % 4).ToString();
		foreach (string[] cell in cells.Split(' ').Select(cell => cell.Split('=')))
			blocks[int.Parse(cell[0])].name = cell[1];
	}

	// Drags column 2 down one cell and runs until the first round has broken, before the refill
	// falls. Returns the blocks as they stood on release: a broken one now equals null.
	private static Transform[] DragColumn2Down(Play play)
	{
		Host.Drag(1, 2, 0, -1);
		// Captured after release, while every block about to break is still alive.
		Transform[] blocks = Blocks(play);
		Host.Run(1.05f);
		return blocks;
	}

	private static int[] Broken(Transform[] blocks)
	{
		return Enumerable.Range(0, 36).Where(i => blocks[i] == null).ToArray();
	}

	// A group of three or more exists where some cell has two neighbours of its colour.
	private static bool HasGroup(Play play)
	{
		// The last two digits are the colour, so a special such as 105 counts as 5.
		int[] colour = Blocks(play).Select(block => int.Parse(block.name) % 100).ToArray();
		// Below, above, left unless column 0, right unless column 5; -1 and cells past 35 drop
		// out.
		return Enumerable.Range(0, 36).Any(i => new[] { i - 6, i + 6, i % 6 > 0 ? i - 1 : -1, i % 6 < 5 ? i + 1 : -1 }
			.Count(n => n >= 0 && n < 36 && colour[n] == colour[i]) >= 2);
	}

	[Theory]
	[InlineData("", "zombie_option_music_on", "zombie_option_sound_on", true)]
	[InlineData("BGM_volume=0\nEffect_volume=0\n", "zombie_option_music_off", "zombie_option_sound_off", false)]
	public void StartShowsTheSavedVolumesAndBest(string volumes, string musicIcon, string soundIcon, bool bgm)
	{
		Play play = Start(volumes + "BestScore=42");
		Assert.Equal(musicIcon, play.bgmVol_sprite.spriteName);
		Assert.Equal(soundIcon, play.effectVol_sprite.spriteName);
		// Music plays at volume 0.3 only when no zero volume is saved.
		Assert.Equal(bgm, output.ToString().Contains("sound: bgm at volume 0.3, looping"));
		// Anchor 8 is row 1, column 2, so it stands one cell up and two across.
		Assert.Equal(new Vector3(2 * 117, 117, 0), play.position_num[8].localPosition);
		Assert.Equal("Best: 42", play.label_score.text);
	}

	[Fact]
	public void NewGameFillsTheBoardWithNoGroupAndASecondPressDoesNothing()
	{
		Play play = NewGame();
		Assert.Contains("sound: opendoor at volume 1", output.ToString());
		Assert.Equal(play.title_left.to, play.title_left.transform.localPosition);
		Assert.All(play.position_num, anchor => Assert.Equal(1, anchor.childCount));
		Assert.False(HasGroup(play));
		Transform[] blocks = Blocks(play);
		Host.Click(play, "PlayButton");
		Host.Settle();
		// Array equality compares elements with Equals, which is reference equality here, so the
		// very same blocks must remain.
		Assert.Equal(blocks, Blocks(play));
	}

	[Fact]
	public void DragWithNoGroupSlidesBackAndAPressOffTheBoardDoesNothing()
	{
		Play play = NewGame();
		SetBoard(play);
		Transform[] blocks = Blocks(play);
		int objects = Engine.objects.Count;
		// Row 2, column 0, one cell right: with the default board no group forms.
		Host.Drag(2, 0, 1, 0);
		Host.Settle();
		Assert.Equal(blocks, Blocks(play));
		Assert.All(blocks, block => Assert.Equal(Vector3.zero, block.localPosition));
		Assert.Equal(objects, Engine.objects.Count);
		// (8, 8) lies off the six-by-six board, so no coroutine starts.
		Host.Drag(8, 8, -1, 0);
		Assert.False(Engine.isBusy);
		Assert.Equal(blocks, Blocks(play));
	}

	[Fact]
	public void GroupBreaksScoresAndCascadesUntilTheBoardHasNoGroup()
	{
		Play play = NewGame();
		// Once row 0's 5s break, column 2 falls and its 6 completes 6 6 6 on row 0: a second round.
		SetBoard(play, "0=5 1=5 8=5 14=6 3=6 4=6");
		Transform[] blocks = DragColumn2Down(play);
		Assert.Equal(new[] { 0, 1, 2 }, Broken(blocks));
		// Three blocks at 6 points each give 18.
		Assert.Equal("18", play.label_score.text);
		// Cell 32 named 2 matches the block from cell 2, colour (2 + 0) % 4 = 2, wrapping round to
		// the top of column 2.
		Assert.Equal("2", blocks[32].name);
		Assert.Contains("sound: broke_run", output.ToString());
		Assert.Contains("sound: run", output.ToString());
		Assert.Contains(Engine.objects, obj => obj.name == "run(Clone)");
		bool angry = false;
		while (Engine.isBusy)
		{
			Engine.Frame();
			angry |= play.doctor.GetComponent<UISprite>().spriteName == "doctor_angry_7";
		}
		Assert.True(angry);
		Assert.StartsWith("doctor_idle", play.doctor.GetComponent<UISprite>().spriteName);
		// The second round's three 6s must add at least 7 points each.
		Assert.True(int.Parse(play.label_score.text) >= 18 + 3 * 7);
		Assert.All(play.position_num, anchor => Assert.Equal(1, anchor.childCount));
		Assert.False(HasGroup(play));
		Host.Run(2);
		// By then every runner's tween has stopped and RunZombie has removed it.
		Assert.DoesNotContain(Engine.objects, obj => obj.name == "run(Clone)");
	}

	/// <summary>
	/// 105 at cell 1 clears column 1 (1, 7 to 31), 205 clears row 0, 305 at cell 0 clears the
	/// square 0, 1, 6, 7, and in the last case column 1 reaches 206 at cell 19, which clears row 3
	/// (18 to 23).
	/// </summary>
	[Theory]
	[InlineData("0=5 1=105 8=5", new[] { 0, 1, 2, 7, 13, 19, 25, 31 })]
	[InlineData("0=5 1=205 8=5", new[] { 0, 1, 2, 3, 4, 5 })]
	[InlineData("0=305 1=5 8=5", new[] { 0, 1, 2, 6, 7 })]
	[InlineData("0=5 1=105 8=5 19=206", new[] { 0, 1, 2, 7, 13, 18, 19, 20, 21, 22, 23, 25, 31 })]
	public void SpecialsMatchTheirColourAndClearColumnRowOrSquareAndChain(string cells, int[] cleared)
	{
		Play play = NewGame();
		SetBoard(play, cells);
		Assert.Equal(cleared, Broken(DragColumn2Down(play)));
		// Six points per cleared cell, so eight cells give 48.
		Assert.Equal((6 * cleared.Length).ToString(), play.label_score.text);
	}

	[Theory]
	[InlineData(0.4f, "0")]
	[InlineData(0.6f, "18")]
	[InlineData(-0.6f, "18")]
	public void DragSnapsToTheNearestCell(float cells, string score)
	{
		Play play = NewGame();
		// A whole cell down or up brings a 5 into row 0's 5 5 _.
		SetBoard(play, "0=5 1=5 8=5 32=5");
		// Drag moves 1.07 of this, so 0.4 ends at 0.43 of a cell and slides back, while 0.6 either
		// way ends at 0.64 and snaps to a whole cell.
		Host.Drag(1, 2, 0, -cells);
		Host.Run(1.05f);
		Assert.Equal(score, play.label_score.text);
	}

	[Theory]
	[InlineData(0, true)]
	[InlineData(100000, false)]
	public void TimeUpShowsTheScoreAndKeepsOnlyANewBest(int savedBest, bool newBest)
	{
		Play play = NewGame("BestScore=" + savedBest);
		SetBoard(play);
		DragColumn2Down(play);
		Host.Settle();
		string score = play.label_score.text;
		// Twenty-five seconds is past the round's end, which brings up the result.
		Host.Run(25);
		Assert.True(play.result.activeSelf);
		Assert.Equal(score, play.result_score.text);
		Assert.Equal(newBest ? int.Parse(score) : savedBest, PlayerPrefs.GetInt("BestScore", 0));
		Social.ShowLeaderboardUI();
		// The leaderboard stub prints its best scores as [board, score]; a score below the saved
		// best is not reported.
		Assert.Contains(newBest ? "[YOUR_LEADERBOARD_ID, " + score + "]" : "leaderboard: no scores", output.ToString());
	}

	// Seed 3 rolls the one in four that waits for a video ad; offline, none gets ready.
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void ClosingTheResultShowsTheBestAndANewGameCanStart(bool online)
	{
		Play play = NewGame("BestScore=42");
		Host.Run(25);
		Advertisement.isOnline = online;
		// Reseeded just before closing, so the roll is the same in every run.
		UnityEngine.Random.InitState(3);
		Host.Click(play, "CloseResult");
		Host.Settle();
		Host.Run(1);
		Assert.Equal(online, output.ToString().Contains("ad: video"));
		Assert.False(play.result.activeSelf);
		Assert.Equal("Best: 42", play.label_score.text);
		Assert.Equal(play.title_left.from, play.title_left.transform.localPosition);
		Host.Click(play, "PlayButton");
		Host.Settle();
		Assert.Equal("0", play.label_score.text);
		Assert.True(play.timer.localPosition.x > -21);
		Assert.Equal(play.title_left.to, play.title_left.transform.localPosition);
	}

	[Fact]
	public void EscapeOpensTheQuitPopupWhichClosesOrQuits()
	{
		Play play = Start();
		Host.Key(KeyCode.Escape);
		Assert.True(play.QuitPopup.activeSelf);
		Host.Click(play, "QuitNo");
		Assert.False(play.QuitPopup.activeSelf);
		Host.Click(play, "QuitYes");
		Assert.True(Application.isQuitting);
	}

	[Fact]
	public void GooglePanelOpensOnlyWhenSignedInAndTheLeaderboardGetsABestAboveZero()
	{
		Play play = Start();
		// Sign-in completes at once in the stub, and the panel is fully open after one second.
		Host.Click(play, "GoogleSignIn");
		Host.Run(1);
		Assert.Equal(play.google_tw.to, play.google_tw.transform.localPosition);
		Host.Click(play, "GoogleSignOut");
		Host.Click(play, "GoogleSignIn");
		// After signing out, a second sign-in leaves the panel closed although the platform
		// reports signed in.
		Host.Run(1);
		Assert.Equal(play.google_tw.from, play.google_tw.transform.localPosition);
		Assert.True(PlayGamesPlatform.Instance.IsAuthenticated());
		Host.Click(play, "ShowLeaderboard");
		Assert.Contains("leaderboard: no scores", output.ToString());
		// Saving a best of 50 directly is enough for ShowLeaderboard to report it; at 0 nothing
		// was reported.
		PlayerPrefs.SetInt("BestScore", 50);
		Host.Click(play, "ShowLeaderboard");
		Assert.Contains("leaderboard: [YOUR_LEADERBOARD_ID, 50]", output.ToString());
	}

	[Fact]
	public void OptionsPanelDoesNotOpenOverTheGooglePanel()
	{
		Play play = Start();
		Host.Click(play, "GoogleSignIn");
		Host.Click(play, "Option_Open");
		// The options panel stays inactive while the Google panel is open.
		Assert.False(play.option_tw.gameObject.activeSelf);
		Host.Click(play, "Google_Close");
		Host.Click(play, "Option_Open");
		Host.Run(1);
		Assert.Equal(play.option_tw.to, play.option_tw.transform.localPosition);
		Host.Click(play, "Option_Close");
		Host.Run(1);
		Assert.Equal(play.option_tw.from, play.option_tw.transform.localPosition);
	}

	[Fact]
	public void StoreLinkOpensTheStorePage()
	{
		Play play = Start();
		Host.Click(play, "LinkRunZombie");
		Assert.Contains("open url: market://details?id=", output.ToString());
	}
}
