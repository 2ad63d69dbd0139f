/*
 * Plays the game through the same Act and Screen calls the host uses, then checks the printed
 * screen, saved ints, object counts and captured console output. The constructor gives each test a
 * fresh run: it captures console output, resets saved ints, axes and volume, then boots the menu
 * as on a first start. Open jumps into a level by saving it as unlocked and clicking through the
 * menu, and Near places people in or out of the player's reach before an attack. People, Bar and
 * Outcome read state that the screen does not spell out. Engine state is static, so all tests
 * share it and must run one at a time.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
	readonly StringWriter output = new StringWriter();

	public GameTests()
	{
		Console.SetOut(output);
		PlayerPrefs.DeleteAll();
		Input.axes.Clear();
		AudioListener.volume = 1f;
		Program.Boot();
	}

	static string Play(params string[] actions)
	{
		foreach(string action in actions) Program.Act(action);
		return Program.Screen();
	}

	// Opens the level from the menu with it as the highest unlocked one.
	static string Open(int level)
	{
		// The lock is saved before Boot, so the menu and level select start from it.
		PlayerPrefs.SetInt("BrutalOrcLock", level);
		Program.Boot();
		return Play("click Play", "click Level" + level);
	}

	// Moves the first people next to the player and the rest out of reach.
	static GameObject[] Near(int count)
	{
		GameObject[] people = GameObject.FindGameObjectsWithTag("Enemy");
		Vector3 player = GameObject.FindWithTag("Player").transform.position;
		for(int i = 0; i < people.Length; i++)
			people[i].transform.position = player + new Vector3((i < count) ? (1f) : (20f), 0f, 0f);
		return people;
	}

	static int People()
	{
		// Counts only active people, so the hidden template and the killed people drop out.
		return GameObject.FindGameObjectsWithTag("Enemy").Length;
	}

	static float Bar(string name)
	{
		// Find sees only shown bars, so a hidden one gives null here.
		return GameObject.Find(name).GetComponent<Slider>().value;
	}

	static string Outcome()
	{
		// Read even while the end panel is hidden, so an empty text means the level has not ended.
		return GameObject.FindObjectOfType<GameManager>().completeText.text;
	}

	[Fact]
	public void FirstStartSavesLevelOneAndShowsAnAdOnlyPastIt()
	{
		Assert.True(PlayerPrefs.HasKey("BrutalOrcLast"));
		Assert.Equal(1, PlayerPrefs.GetInt("BrutalOrcLock"));
		Assert.DoesNotContain("Ad shown", output.ToString());
		PlayerPrefs.SetInt("BrutalOrcLock", 2);
		Program.Boot();
		Assert.Contains("Ad shown", output.ToString());
	}

	[Fact]
	public void SoundButtonMutesAndUnmutes()
	{
		Assert.EndsWith("shown: SoundX", Play("click Sound"));
		Assert.Equal(0f, AudioListener.volume);
		Assert.EndsWith("shown:", Play("click Sound"));
		Assert.Equal(1f, AudioListener.volume);
	}

	[Fact]
	public void MenuButtonsOpenLevelsStoreAndQuit()
	{
		bool quit = false;
		Application.quitting += () => quit = true;
		Play("click More", "click Exit");
		Assert.Contains("market://search?q=pub:ixrono", output.ToString());
		Assert.True(quit);
		Assert.StartsWith("1Levels", Play("click Play"));
	}

	[Fact]
	public void LevelSelectOpensUnlockedLevelsAndPages()
	{
		PlayerPrefs.SetInt("BrutalOrcLock", 3);
		Assert.EndsWith("buttons: Level1 Level2 Level3 Area1 Area2\nshown: Lock4 Lock5 Lock6", Play("click Play"));
		Assert.EndsWith("buttons: Area1 Area2\nshown: Lock7 Lock8 Lock9 Lock10 Lock11 Lock12", Play("click Area2"));
		Assert.StartsWith("0Main", Play("key Escape"));
		PlayerPrefs.SetInt("BrutalOrcLock", 7);
		Assert.Contains("buttons: Level7 Area1 Area2", Play("click Play"));
	}

	[Fact]
	public void ChoosingALevelSavesItAndLoadsItsArea()
	{
		Assert.StartsWith("Level2", Open(5));
		Assert.Equal(5, PlayerPrefs.GetInt("BrutalOrcLast"));
	}

	[Fact]
	public void LevelSetupFollowsItsMode()
	{
		string screen = Open(2);
		Assert.Contains("KILL <color=#ff0000ff>10 PEOPLE</color> IN <color=#ffff00ff>150</color> SECONDS!\nHealth 1.00\nCoins 0.00\nPeople 0.00\nTime 1.00", screen);
		Assert.EndsWith("player (-1.0, 1.0, 0.0)", screen);
		Assert.Equal(10, People());
		Assert.All(GameObject.FindGameObjectsWithTag("Enemy"), p => Assert.InRange(Math.Abs(p.transform.position.z), 8f, 12f));
		screen = Open(1);
		Assert.Contains("FIND <color=#ffff00ff>3 COINS</color>", screen);
		Assert.DoesNotContain("People", screen);
	}

	[Fact]
	public void CollectLevelIsWonByWalkingIntoItsCoins()
	{
		Assert.Contains("Coins 1.00", Play("click Play", "click Level1", "axis Horizontal 1", "wait 3"));
		Assert.Equal("COMPLETE!", Outcome());
		Assert.Equal(2, PlayerPrefs.GetInt("BrutalOrcLock"));
		// The win is decided at once, but the end panel appears only later, within the next 3
		// seconds.
		Assert.Null(GameObject.Find("EndPanel"));
		Assert.Contains("shown: EndPanel Stars", Play("wait 3"));
		Play("click Levels", "click Level1", "wait 3");
		Assert.Equal("COMPLETE!", Outcome());
		Assert.Equal(2, PlayerPrefs.GetInt("BrutalOrcLock"));
	}

	[Fact]
	public void AttacksKillPeopleInReachUntilTheLastKillWins()
	{
		Open(2);
		Near(2);
		// Two of ten people killed shows as People 0.20.
		Assert.Contains("Health 1.00\nCoins 0.00\nPeople 0.20", Play("wait 1", "click Attack1"));
		Assert.Equal(8, People());
		Near(8);
		// Attack2 works right after Attack1 because each Play action runs a frame, in which the
		// animator's behaviour restores canAttack.
		Assert.Contains("People 1.00", Play("click Attack2"));
		Assert.Equal("COMPLETE!", Outcome());
	}

	[Fact]
	public void TheClockEndsALevelUnlessItIsWon()
	{
		Open(2);
		Play("wait 90");
		Near(1);
		// 90 + 62 seconds pass the 150-second limit with 9 people left.
		Play("click Attack1", "wait 62");
		Assert.Equal("TIME'S UP!", Outcome());
		Open(2);
		Near(10);
		Play("click Attack1");
		float time = Bar("Time");
		Play("wait 5");
		// A won level's clock no longer runs.
		Assert.Equal(time, Bar("Time"));
	}

	[Fact]
	public void HealthAndFallingEndALevelOnce()
	{
		Open(2);
		Play("wait 101");
		Assert.Equal("DEAD!", Outcome());
		Play("wait 60");
		Assert.Equal("DEAD!", Outcome());
		Open(1);
		Transform player = GameObject.FindWithTag("Player").transform;
		player.position = new Vector3(0f, -20f, 0f);
		Play("wait 1");
		Assert.Equal("", Outcome());
		// The fall limit lies between y -20 and y -26.
		player.position = new Vector3(0f, -26f, 0f);
		Play("wait 0");
		Assert.Equal("DEAD!", Outcome());
	}

	[Fact]
	public void PeopleSpawnUpToTheCapReusingTheKilled()
	{
		Open(2);
		GameObject[] people = Near(2);
		Play("click Attack1", "wait 4.1");
		Assert.Equal(9, People());
		// people[0], killed above, is active again, so spawning reuses killed people.
		Assert.True(people[0].activeSelf);
		Play("wait 80");
		// 80 more seconds reach the cap of 25 people.
		Assert.Equal(25, People());
	}

	[Fact]
	public void PauseFreezesTheLevel()
	{
		Open(2);
		string paused = Play("key Escape");
		Assert.Contains("shown: PausePanel", paused);
		Assert.Equal(paused, Play("wait 10"));
		Assert.Equal(10, People());
		Assert.Contains("Health 0.99", Play("click Pause", "wait 1"));
	}

	[Fact]
	public void EndPanelButtonsMoveOn()
	{
		Open(3);
		Assert.StartsWith("Level1", Play("axis Horizontal 1", "wait 7", "click Next"));
		Assert.Equal(4, PlayerPrefs.GetInt("BrutalOrcLast"));
		Assert.Contains("Health 0.98", Play("axis Horizontal 0", "key Escape", "click Restart", "wait 1"));
		Assert.StartsWith("1Levels", Play("key Escape", "click Levels"));
		Open(12);
		GameObject.FindObjectOfType<GameManager>().NextLevel();
		Assert.StartsWith("0Main", Play("wait 0"));
	}

	[Fact]
	public void ASecondAttackWaitsForTheAnimator()
	{
		Open(2);
		Button attack = GameObject.Find("Attack1").GetComponent<Button>();
		Near(1);
		attack.onClick.Invoke();
		Near(1);
		// Calling onClick directly runs no frame between the two attacks. The second attack is
		// therefore refused until the wait 0 frame lets the animator restore canAttack.
		attack.onClick.Invoke();
		Assert.Equal(9, People());
		Play("wait 0");
		attack.onClick.Invoke();
		Assert.Equal(8, People());
	}

	[Fact]
	public void SprintMovesFarther()
	{
		Open(2);
		Assert.EndsWith("(-1.0, 1.0, 5.0)", Play("axis Vertical 1", "wait 1"));
		Assert.EndsWith("(-1.0, 1.0, 15.0)", Play("enter Sprint", "wait 1"));
		// Walking covers 5 units a second and sprinting covers 10, so z goes 0, 5, 15, 20.
		Assert.EndsWith("(-1.0, 1.0, 20.0)", Play("exit Sprint", "wait 1"));
	}
}
