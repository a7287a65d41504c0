// Stand-in for the Unity engine: UI buttons, toggles, texts, events and the event trigger that the host sends pointer events to.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity, where RectTransform is a Transform that replaces the plain one, this stub is a
	/// separate Component that holds only anchoredPosition.
	/// </summary>
	public class RectTransform : Component
	{
		public Vector2 anchoredPosition;
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent
	{
		List<UnityAction> calls = new List<UnityAction>();

		public void AddListener(UnityAction call) => calls.Add(call);

		public void Invoke() => calls.ToList().ForEach(c => c());
	}

	public class UnityEvent<T0>
	{
		List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) => calls.Add(call);

		public void Invoke(T0 arg0) => calls.ToList().ForEach(c => c(arg0));
	}
}

namespace UnityEngine.UI
{
	public class Button : Behaviour
	{
		public UnityEvent onClick = new UnityEvent();
	}

	/// <summary>
	/// Setting isOn to a new value calls the onValueChanged listeners.
	/// </summary>
	public class Toggle : Behaviour
	{
		bool on = true;

		public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

		public bool isOn
		{
			get => on;
			set
			{
				if (on != value)
				{
					on = value;
					onValueChanged.Invoke(value);
				}
			}
		}
	}

	public class Text : Behaviour
	{
		public string text = "";
	}
}

namespace UnityEngine.EventSystems
{
	public class BaseEventData
	{
	}

	/// <summary>
	/// This stub has only two types, while Unity's EventTriggerType has many more, such as
	/// PointerEnter and PointerClick.
	/// </summary>
	public enum EventTriggerType { PointerDown, PointerUp }

	public class EventTrigger : MonoBehaviour
	{
		public class TriggerEvent : UnityEvent<BaseEventData>
		{
		}

		public class Entry
		{
			public EventTriggerType eventID;
			public TriggerEvent callback = new TriggerEvent();
		}

		public List<Entry> triggers = new List<Entry>();

		public void OnPointerDown(BaseEventData eventData) => Execute(EventTriggerType.PointerDown, eventData);

		public void OnPointerUp(BaseEventData eventData) => Execute(EventTriggerType.PointerUp, eventData);

		void Execute(EventTriggerType id, BaseEventData eventData)
		{
			foreach (var e in triggers.Where(e => e.eventID == id).ToList())
			{
				e.callback.Invoke(eventData);
			}
		}
	}
}
