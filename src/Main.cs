/*
 * Runs the main menu. Start sets up the stored progress values on first run, syncs the mute icon
 * and shows an ad once more than one level is unlocked. ChangeSound switches the global listener
 * volume between 0 and 1 and updates the icon.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms.GameCenter;

public class Main : MonoBehaviour
{
	AudioSource sounder;
	public GameObject soundX;

	void Start()
	{
		if(!PlayerPrefs.HasKey("BrutalOrcLock"))
		{
			// Starting the unlock value at 1 leaves only level 1 open in the level select.
			PlayerPrefs.SetInt("BrutalOrcLock", 1);
			PlayerPrefs.SetInt("BrutalOrcLast", 0);
		}

		sounder = GetComponent<AudioSource>();
		SetSoundIcon();

		if(PlayerPrefs.GetInt("BrutalOrcLock") > 1) GameObject.Find("Ads").GetComponent<Ads>().Show();
	}

	public void GoLevels()
	{
		sounder.Play();
		Application.LoadLevel("1Levels");
	}

	public void ExitGame()
	{
		Application.Quit();
	}

	public void MoreGames()
	{
		Application.OpenURL("market://search?q=pub:ixrono");
	}

	public void ChangeSound()
	{
		AudioListener.volume = ((AudioListener.volume == 0f) ? (1) : (0));
		SetSoundIcon();
	}

	void SetSoundIcon()
	{
		soundX.SetActive(AudioListener.volume == 0f);
	}
}
