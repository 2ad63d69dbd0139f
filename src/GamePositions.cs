using UnityEngine;

/// <summary>
/// The scene's start spots of each area and its coins, set in the Inspector.
/// </summary>
public class GamePositions : MonoBehaviour
{
	public Transform[] cave, apocal, forest;
	// All inactive at the start.
	public GameObject[] coins;

	public Vector3 CavePos(int i)
	{
		return cave[i].position;
	}

	public float CaveDir(int i)
	{
		return cave[i].eulerAngles.y;
	}

	public Vector3 ApocalPos(int i)
	{
		return apocal[i].position;
	}

	public float ApocalDir(int i)
	{
		return apocal[i].eulerAngles.y;
	}

	public Vector3 ForestPos(int i)
	{
		return forest[i].position;
	}

	public float ForestDir(int i)
	{
		return forest[i].eulerAngles.y;
	}

	public void EnableCoins(int count)
	{
		for(int i = 0; i < count; i++)
			coins[i].SetActive(true);
	}
}
