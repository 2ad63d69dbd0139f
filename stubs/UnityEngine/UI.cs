// A plain stand-in of the Unity engine's UI and event parts: only what the scripts call.
using System;

namespace UnityEngine.UI
{
	public class Selectable : Component
	{
		public bool interactable = true;
	}

	public class Button : Selectable
	{
		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		public class ButtonClickedEvent
		{
			Action listeners;

			public void AddListener(Action call)
			{
				listeners += call;
			}

			public void Invoke()
			{
				listeners?.Invoke();
			}
		}
	}

	// A plain value with no clamping: the scripts test health below 0.
	public class Slider : Selectable
	{
		public float value;
	}

	public class Text : Component
	{
		public string text = "";
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
	}

	public interface IPointerEnterHandler
	{
		void OnPointerEnter(PointerEventData eventData);
	}

	public interface IPointerExitHandler
	{
		void OnPointerExit(PointerEventData eventData);
	}
}

// Only so that the scripts' using directive resolves.
namespace UnityEngine.SocialPlatforms.GameCenter
{
	class GameCenterPlatform
	{
	}
}
