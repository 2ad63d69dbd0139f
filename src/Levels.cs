/*
 * Runs the level-select screen. Start reads the stored unlock count, enables the buttons up to it,
 * shows lock icons on the rest and opens the area that holds the newest unlocked levels. Buttons
 * call SetArea to switch between the two areas and GoLevel to store the chosen level and load its
 * scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms.GameCenter;

public class Levels : MonoBehaviour
{
	int levelLock;
	public RectTransform border;
	int activeArea;
	public GameObject[] areas;

	public Button[] levelButtons;
	public GameObject[] levelTexts, locks;

	AudioSource sounder;

	void Start()
	{
		Time.timeScale = 1f;

		levelLock = PlayerPrefs.GetInt("BrutalOrcLock");

		for(int i = 0; i < 12; i++)
		{
			// The unlock value is the number of open levels: a value of 3 enables buttons 0 to 2,
			// that is, levels 1 to 3.
			if(levelLock < i+1)
			{
				levelButtons[i].interactable = false;
				locks[i].SetActive(true);
			}
			else levelTexts[i].SetActive(true);
		}

		// Once level 7 or a later level is unlocked, the second area opens first.
		if(levelLock > 6 ) SetAreaLast(1);
		else SetAreaLast(0);

		sounder = GetComponent<AudioSource>();
	}

	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape)) Application.LoadLevel("0Main");
	}

	public void SetArea(int i)
	{
		// Choosing the area already shown plays no sound and changes nothing.
		if(i == activeArea) return;

		sounder.Play();
		SetAreaLast(i);
	}

	void SetAreaLast(int i)
	{
		border.anchoredPosition = new Vector2(((i == 0) ? (-200) : (200)), 75f);

		// In Start activeArea is still 0, so SetAreaLast(0) hides and then shows the same area.
		areas[activeArea].SetActive(false);
		areas[i].SetActive(true);
		activeArea = i;
	}

	public void GoLevel(int i)
	{
		sounder.Play();
		PlayerPrefs.SetInt("BrutalOrcLast", i);

		int tempLevel = 1;
		// Levels cycle through three scenes: 1, 4, 7, 10 load Level1, 2, 5, 8, 11 load Level2 and
		// 3, 6, 9, 12 load Level3.
		if(i == 2 || i == 5 || i == 8 || i == 11) tempLevel = 2;
		else if(i == 3 || i == 6 || i == 9 || i == 12) tempLevel = 3;

		Application.LoadLevel("Level" + tempLevel);
	}
}
