/*
 * Sprints the player while the pointer is over this UI element: entering sets the player's
 * sprinting flag and leaving clears it.
 */
using UnityEngine;
using UnityEngine.EventSystems;					// for Button Pointer Enter/Exit Events

public class PlayerSprint : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	Player playerScript;

	void Awake()
	{
		playerScript = GameObject.FindWithTag("Player").GetComponent<Player>();
	}

	// ^^^ INITIALIZATION

	public void OnPointerEnter(PointerEventData data)
	{
		playerScript.sprinting = true;
	}

	public void OnPointerExit(PointerEventData data)
	{
		playerScript.sprinting = false;
	}
}
