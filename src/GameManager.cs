/*
 * Runs one play session. Awake finds the player, reads the stored level number and applies that
 * level's goal, timings and start pose through SetLevel and SetStats, then spawns the first
 * enemies. Update spawns pooled enemies up to a cap, drains the health slider and checks for death
 * by low health or by falling. CollectCoin and KilledEnemy advance the matching slider and end the
 * round when its goal is met; in KillPeople mode the SetTimer coroutine ends the round when time
 * runs out. GameFinished acts once per round, records an unlock on a win and shows the result
 * panels, whose buttons call the scene-loading methods.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms.GameCenter;
using System.Collections;
using System.Collections.Generic;

public class GameManager : MonoBehaviour
{
	/// <summary>
	/// Chooses the win condition: Collect is won when every coin counted in Awake is picked up,
	/// KillPeople when enemyToKill kills are reached before SetTimer finishes.
	/// </summary>
	public Mode mode;
	public enum Mode { Collect, KillPeople };

	[Header("MANAGER")]
	[Range(0, 100)]		public int enemyToKill;
	/// <summary>
	/// Seconds allowed in KillPeople mode; SetTimer splits it into ticks of 0.2 seconds.
	/// </summary>
	[Range(50, 250)] 	public int killTime;
	[Range(0.01f, 0.05f)]
	[Space(5)]			public float healthTimer;
	[Range(0, 50)]		public int maximumEnemyAlive;
	int killedEnemy;
	/// <summary>
	/// Raised by CreateEnemy and lowered by KilledEnemy, so it counts enemies spawned and not yet
	/// killed; Update compares it with maximumEnemyAlive.
	/// </summary>
	int activeEnemy;
	/// <summary>
	/// Seconds since the last timed spawn; it only accumulates while below the cap.
	/// </summary>
	float spawnTime;

	[Header("SLIDERS")]
	[Space(5)]
	public Slider healthSlider;
	public Slider coinSlider;
	public Slider peopleSlider;
	public Slider timeSlider;
	int totalCoin, collectedCoin;

	[Header("HUD OBJECTS")]
	[Space(5)]
	public GameObject pausedPanel;
	public GameObject completedPanel, stars;
	public GameObject[] moreNext;
	public Text completeText, missionText;
	public Button attack1Button;
	public Button attack2Button;
	/// <summary>
	/// gameFinished latches on the first call to GameFinished and stops Update's checks from then
	/// on.
	/// </summary>
	bool paused, gameFinished;

	[Header("SOUND")]
	[Space(5)]
	public AudioClip collectSound;
	public AudioClip bloodSound;
	AudioSource sounder;

	[Header("PREFABS")]
	[Space(5)]
	public GameObject blood;
	public GameObject enemy;
	Transform[] paths;

	int currentLevel;
	GameObject playerObject;
	GamePositions posser;
	Transform playerTransform;
	/// <summary>
	/// Height below which the player counts as fallen and dead; set once from RespawnPos.
	/// </summary>
	float respawnPos;

	[Range(0, 20)]		[Space(5)]
	public int firstEnemyCount = 5;
	[Range(0, 10)]
	public float timeBetweenSpawns = 5f;

	/// <summary>
	/// Pools reuse inactive instances so enemies and blood effects are not instantiated on every
	/// spawn or kill.
	/// </summary>
	List<GameObject> enemyPool = new List<GameObject>();
	List<GameObject> bloodPool = new List<GameObject>();
	/// <summary>
	/// Blood appears 2 units above the kill position.
	/// </summary>
	Vector3 bloodOffset = new Vector3 (0f, 2f, 0f);

	void SetLevel()
	{
		currentLevel = PlayerPrefs.GetInt("BrutalOrcLast");

		// Odd levels are Collect and even levels KillPeople; levels 1, 4, 7, 10 use the cave
		// positions, 2, 5, 8, 11 the apocal ones and 3, 6, 9, 12 the forest ones. Example for
		// level 4: 15 kills in 170 seconds, drain 0.02, 15 starting enemies, cap 35, a spawn every
		// 3 seconds, no coins.
		switch (currentLevel)
		{
		case 1: SetStats(Mode.Collect, 0, 50, 0.01f, 20, 30, 5f, 3, posser.CavePos(5), posser.CaveDir(5)); break;
		case 4: SetStats(Mode.KillPeople, 15, 170, 0.02f, 15, 35, 3f, 0, posser.CavePos(4), posser.CaveDir(4)); break;
		case 7: SetStats(Mode.Collect, 0, 50, 0.03f, 15, 20, 5f, 9, posser.CavePos(3), posser.CaveDir(3)); break;
		case 10: SetStats(Mode.KillPeople, 30, 190, 0.03f, 10, 30, 5f, 0, posser.CavePos(0), posser.CaveDir(0)); break;

		case 2: SetStats(Mode.KillPeople, 10, 150, 0.01f, 10, 25, 4f, 0, posser.ApocalPos(1), posser.ApocalDir(1)); break;
		case 5: SetStats(Mode.Collect, 0, 50, 0.02f, 15, 25, 9f, 7, posser.ApocalPos(2), posser.ApocalDir(2)); break;
		case 8: SetStats(Mode.KillPeople, 25, 170, 0.03f, 5, 30, 3f, 0, posser.ApocalPos(3), posser.ApocalDir(3)); break;
		case 11: SetStats(Mode.Collect, 0, 50, 0.04f, 10, 20, 8f, 13, posser.ApocalPos(4), posser.ApocalDir(4)); break;

		case 3: SetStats(Mode.Collect, 0, 50, 0.01f, 15, 25, 7f, 5, posser.ForestPos(4), posser.ForestDir(4)); break;
		case 6: SetStats(Mode.KillPeople, 20, 180, 0.02f, 10, 20, 5f, 0, posser.ForestPos(3), posser.ForestDir(3)); break;
		case 9: SetStats(Mode.Collect, 0, 50, 0.03f, 10, 20, 9f, 11, posser.ForestPos(2), posser.ForestDir(2)); break;
		case 12: SetStats(Mode.KillPeople, 35, 200, 0.04f, 15, 25, 4f, 0, posser.ForestPos(1), posser.ForestDir(1)); break;
		}
	}

	/// <summary>
	/// Needs playerObject and posser to be assigned already, which Awake does before SetLevel.
	/// EnemyToKill matters only in KillPeople mode and CoinCount only in Collect mode; transformY
	/// becomes the player's yaw in degrees.
	/// </summary>
	void SetStats(Mode mod, int EnemyToKill, int KillTime, float HealthTimer, int FirstEnemyCount, int MaximumEnemyAlive, float TimeBetweenSpawns, int CoinCount, Vector3 pos, float transformY)
	{
		mode = mod;
		enemyToKill = EnemyToKill;					killTime = KillTime;
		healthTimer = HealthTimer;
		firstEnemyCount = FirstEnemyCount;
		maximumEnemyAlive = MaximumEnemyAlive;
		timeBetweenSpawns = TimeBetweenSpawns;

		playerObject.transform.position = pos;
		playerObject.transform.eulerAngles = new Vector3(0f, transformY, 0f);

		// Coins are enabled here, before Awake counts them, because FindGameObjectsWithTag returns
		// only active objects.
		if(mod == Mode.Collect) posser.EnableCoins (CoinCount);

		// Detaching the camera gives it its own world transform, so it no longer moves with its
		// former parent.
		Camera.main.transform.parent = null;
	}

	void Awake()
	{
		// The pause menu sets time scale to 0, and a scene can be reloaded from there, so it is
		// reset to normal speed here.
		Time.timeScale = 1f;

		playerObject = GameObject.FindWithTag("Player");
		playerTransform = playerObject.transform;

		respawnPos = RespawnPos();

		Player PLY = playerObject.GetComponent<Player>();
		// The attack buttons are wired to the player's methods at runtime, not in the editor.
		attack1Button.onClick.AddListener(PLY.Attack1);
		attack2Button.onClick.AddListener(PLY.Attack2);

		sounder = GetComponent<AudioSource>();
		posser = GetComponent<GamePositions>();

		// SetLevel must run after posser is found and before coins are counted, since it sets mode
		// and enables the level's coins.
		SetLevel();

		if(mode == Mode.Collect)
		{
			// If no coins are active, SetCoinSlider finds 0 == 0 and the round is won at once.
			totalCoin = GameObject.FindGameObjectsWithTag("Collect").Length;
			SetCoinSlider();
			missionText.text = "FIND <color=#ffff00ff>" + totalCoin + " COINS</color> TO UNLOCK NEW LEVEL!\nKILL <color=#ff0000ff>PEOPLE</color> TO STAY ALIVE!";
		}
		else
		{
			peopleSlider.gameObject.SetActive(true);
			timeSlider.gameObject.SetActive(true);
			missionText.text = "KILL <color=#ff0000ff>" + enemyToKill + " PEOPLE</color> IN <color=#ffff00ff>" + killTime + "</color> SECONDS!";
			// Started by name so that GameFinished can stop it with StopCoroutine("SetTimer").
			StartCoroutine("SetTimer");
			SetPeopleSlider();
		}

		// Invoke runs on scaled time, so the message stays longer while paused.
		Invoke("DisableMissionText", 4f);

		GameObject[] temp = GameObject.FindGameObjectsWithTag("Path");
		paths = new Transform[temp.Length];
		for(int i = 0; i < temp.Length; i++)
			paths[i] = temp[i].transform;

		// Each call raises activeEnemy, so the starting enemies count toward maximumEnemyAlive.
		for (int i = 0; i < firstEnemyCount; i++)
			CreateEnemy();
	}

	void Update()
	{
		if(gameFinished) return;

		// With the cap reached the timer holds its value, and spawning resumes once a kill drops
		// activeEnemy below the cap.
		if(maximumEnemyAlive > activeEnemy)
		{
			spawnTime += Time.deltaTime;
			if(spawnTime > timeBetweenSpawns)
			{
				CreateEnemy();
				spawnTime = 0f;
			}
		}

		healthSlider.value -= healthTimer * Time.deltaTime;
		if(healthSlider.value < 0f || playerTransform.position.y < respawnPos)
			GameFinished(false, "DEAD!");

		// Update returns early once the round is over, so pausing is only possible during play.
		if(Input.GetKeyDown(KeyCode.Escape)) SetPaused();
	}

	IEnumerator SetTimer()
	{
		// Short delay before the countdown starts, to match the mission text on screen.
		yield return new WaitForSeconds(2f);

		// For killTime 170 this gives 849; the loop runs i from 848 down to 0, so 849 waits of 0.2
		// seconds (169.8 seconds) move the slider from 848/849 to 0. WaitForSeconds uses scaled
		// time, so pausing freezes the countdown.
		int tempTimerValue = killTime * 5 - 1;
		for(int i = tempTimerValue - 1; i > -1; i--)
		{
			yield return new WaitForSeconds(0.2f);
			timeSlider.value = (float)i / tempTimerValue;
		}

		GameFinished(false, "TIME'S UP!");
	}

	public void SetPaused()
	{
		paused = !paused;
		pausedPanel.SetActive(paused);
		Time.timeScale = ((paused) ? (0) : (1));
	}

	void GameFinished(bool win, string text)
	{
		// Death, timeout and goal can each call this in the same round; only the first call takes
		// effect.
		if(gameFinished) return;
		else gameFinished = true;

		playerObject.GetComponent<Player>().GameFinished(win);
		completeText.text = text;

		if(win)
		{
			stars.SetActive(true);

			int tempLockedLevel = PlayerPrefs.GetInt("BrutalOrcLock");
			// The unlock value only moves up when the newest unlocked level is won, so replaying
			// an earlier level changes nothing.
			if(tempLockedLevel == currentLevel) PlayerPrefs.SetInt("BrutalOrcLock", tempLockedLevel + 1);

			if(mode == Mode.KillPeople) StopCoroutine("SetTimer");
		}

		// Element 0 is shown on a win and element 1 on a loss.
		moreNext[((win) ? (0) : (1))].SetActive(true);

		// The completed panel appears 3 seconds of scaled time later.
		Invoke("SetScreen", 3f);
	}

	void SetScreen()
	{
		completedPanel.SetActive(true);
	}

	public void CreateEnemy()
	{
		activeEnemy++;

		GameObject tempEnemy = GetPooledEnemy();

		int randIndex = Random.Range(0, paths.Length);
		// The integer overload of Random.Range excludes the upper bound, so each offset is -2, -1,
		// 0 or 1. At least one Path-tagged object must exist for the index.
		Vector3 randVector = new Vector3(Random.Range(-2, 2), 0f, Random.Range(-2, 2));
		tempEnemy.transform.position = paths[randIndex].position + randVector;

		tempEnemy.SetActive(true);
	}

	/// <summary>
	/// Returns the first inactive pooled enemy; only when all are active is a new one made and
	/// added, so the pool grows to the largest number active at one time.
	/// </summary>
	GameObject GetPooledEnemy()
	{
		for(int i = 0; i < enemyPool.Count; i++)
		{
			if(!enemyPool[i].activeInHierarchy)
				return enemyPool[i];
		}

		GameObject temporary = Instantiate(enemy);
		enemyPool.Add(temporary);

		return temporary;
	}

	/// <summary>
	/// Same scheme as GetPooledEnemy: a blood effect is reused only after something deactivates it.
	/// </summary>
	GameObject GetPooledBlood()
	{
		for(int i = 0; i < bloodPool.Count; i++)
		{
			if(!bloodPool[i].activeInHierarchy)
				return bloodPool[i];
		}
		
		GameObject temporary = Instantiate(blood);
		bloodPool.Add(temporary);
		
		return temporary;
	}

	public void CollectCoin()
	{
		// The sound plays in both modes; coins only count toward the goal in Collect mode.
		sounder.PlayOneShot(collectSound);

		if(mode == Mode.Collect)
		{
			collectedCoin++;
			SetCoinSlider();
		}
	}

	void SetCoinSlider()
	{
		// For example, 3 of 5 coins gives 0.6; reaching the total wins the round.
		coinSlider.value = (float)collectedCoin / totalCoin;
		if(collectedCoin == totalCoin) GameFinished(true, "COMPLETE!");
	}

	/// <summary>
	/// Every kill sets health back to 1, which is how the player stays alive against the steady
	/// drain.
	/// </summary>
	public void KilledEnemy(Vector3 pos)
	{
		sounder.PlayOneShot(bloodSound);

		GameObject tempBlood = GetPooledBlood();
		tempBlood.transform.position = pos + bloodOffset;
		tempBlood.SetActive(true);

		activeEnemy--;
		healthSlider.value = 1f;

		if(mode == Mode.KillPeople)
		{
			killedEnemy++;
			SetPeopleSlider();
		}
	}

	void SetPeopleSlider()
	{
		// For example, 6 of 15 kills gives 0.4; the goal is met exactly when the counts are equal.
		peopleSlider.value = (float)killedEnemy / enemyToKill;
		if(killedEnemy == enemyToKill) GameFinished(true, "COMPLETE!");
	}

	public void GoLevels()
	{
		sounder.Play();
		Application.LoadLevel("1Levels");
	}

	public void RestartLevel()
	{
		sounder.Play();
		Application.LoadLevel(Application.loadedLevel);
	}

	public void NextLevel()
	{
		sounder.Play();

		// Level 12 is the last one, so winning it returns to the main menu.
		if(currentLevel == 12) Application.LoadLevel("0Main");
		else
		{
			// The next scene's SetLevel reads this value to choose its stats.
			PlayerPrefs.SetInt("BrutalOrcLast", currentLevel + 1);

			int tempActiveLevel = Application.loadedLevel;
			// The scene build index goes up by one, and index 4 wraps back to 2.
			Application.LoadLevel((tempActiveLevel == 4) ? (2) : (tempActiveLevel + 1));
		}
	}

	void DisableMissionText()
	{
		missionText.gameObject.SetActive(false);
	}

	public void MoreGames()
	{
		// Integer Random.Range excludes 33, so each of the 33 cases, 0 to 32, is equally likely.
		int rand = Random.Range(0, 33);
		switch (rand)
		{
		case 0: 	Application.OpenURL("market://search?q=ixrono,demon,simulator,3D"); 	 break;
		case 1: 	Application.OpenURL("market://search?q=ixrono,evil,watcher,simulation,3D"); 	 break;
		case 2: 	Application.OpenURL("market://search?q=ixrono,golem,simulator,3D"); 	 break;
		case 3: 	Application.OpenURL("market://search?q=ixrono,oak,tree,simulation,3D"); 	 break;
		case 4: 	Application.OpenURL("market://search?q=ixrono,spider,simulator,3D"); 	 break;
		case 5: 	Application.OpenURL("market://search?q=ixrono,giant,rat,simulation,3D"); 	 break;
		case 6: 	Application.OpenURL("market://search?q=ixrono,giant,viper,simulator,3D"); 	 break;
		case 7: 	Application.OpenURL("market://search?q=ixrono,dire,wolf,simulation,3D"); 	 break;
		case 8: 	Application.OpenURL("market://search?q=ixrono,dragonide,simulator,3D"); 	 break;
		case 9: 	Application.OpenURL("market://search?q=ixrono,hydra,simulation,3D"); 	 break;
		case 10: 	Application.OpenURL("market://search?q=ixrono,lizard,warrior,simulator,3D"); 	 break;
		case 11: 	Application.OpenURL("market://search?q=ixrono,mountain,dragon,simulation,3D"); 	 break;
		case 12: 	Application.OpenURL("market://search?q=ixrono,wyvern,simulator,3D"); 	 break;
		case 13: 	Application.OpenURL("market://search?q=ixrono,ghoul,simulation,3D"); 	 break;
		case 14:	Application.OpenURL("market://search?q=ixrono,mummy,simulator,3D"); 	 break;
		case 15:	Application.OpenURL("market://search?q=ixrono,skeleton,knight,simulation,3D"); 	 break;
		case 16:	Application.OpenURL("market://search?q=ixrono,undead,simulator,3D"); 	 break;
		case 17:	Application.OpenURL("market://search?q=ixrono,vampire,simulation,3D"); 	 break;
		case 18:	Application.OpenURL("market://search?q=ixrono,cyclop,simulator,3D"); 	 break;
		case 19:	Application.OpenURL("market://search?q=ixrono,goblin,simulation,3D"); 	 break;
		case 20:	Application.OpenURL("market://search?q=ixrono,kobold,simulator,3D"); 	 break;
		case 21:	Application.OpenURL("market://search?q=ixrono,ogre,simulation,3D"); 	 break;
		case 22:	Application.OpenURL("market://search?q=ixrono,brutal,orc,simulator,3D"); 	 break;
		case 23: 	Application.OpenURL("market://search?q=ixrono,troll,simulation,3D"); 	 break;
		case 24:	Application.OpenURL("market://search?q=ixrono,worm,simulator,3D"); 	 break;
		case 25:	Application.OpenURL("market://search?q=ixrono,raptor,dino,simulation,3D"); 	 break;
		case 26:	Application.OpenURL("market://search?q=ixrono,raptor,queen,simulator,3D"); 	 break;
		case 27:	Application.OpenURL("market://search?q=ixrono,tripod,monster,simulation,3D"); 	 break;
		case 28:	Application.OpenURL("market://search?q=ixrono,chimera,simulator,3D"); 	 break;
		case 29:	Application.OpenURL("market://search?q=ixrono,griffon,simulation,3D"); 	 break;
		case 30:	Application.OpenURL("market://search?q=ixrono,harpy,simulator,3D"); 	 break;
		case 31:	Application.OpenURL("market://search?q=ixrono,manticore,simulation,3D"); 	 break;
		case 32:	Application.OpenURL("market://search?q=ixrono,werewolf,simulator,3D"); 	 break;
		}
	}

	/// <summary>
	/// Picks the fall height from the name of the Respawn-tagged object, which must exist; unknown
	/// names get -10.
	/// </summary>
	float RespawnPos()
	{
		GameObject respawnObject = GameObject.FindGameObjectWithTag("Respawn");

		switch(respawnObject.transform.name)
		{
		case "Apocal":	return 0f;
		case "Cave":	return -25f;
		case "Village":	return 0f;
		default: 		return -10f;
		}
	}
}
