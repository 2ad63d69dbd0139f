// A plain stand-in of the ad service, which is not rebuilt here: Show() only says that an ad was
// shown.
using UnityEngine;

public class Ads : MonoBehaviour
{
	public void Show()
	{
		System.Console.WriteLine("Ad shown");
	}
}
