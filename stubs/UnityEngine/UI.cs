// Plain stand-in of Unity's UI, events and the two third-party assets that the scripts name: not the real ones.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction ();
	public delegate void UnityAction<T0> (T0 arg0);

	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction> ();

		public void AddListener (UnityAction call) { listeners.Add (call); }

		public void Invoke ()
		{
			foreach (UnityAction call in listeners.ToArray ())
				call ();
		}
	}

	public class UnityEvent<T0>
	{
		readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>> ();

		public void AddListener (UnityAction<T0> call) { listeners.Add (call); }

		public void Invoke (T0 arg0)
		{
			foreach (UnityAction<T0> call in listeners.ToArray ())
				call (arg0);
		}
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Graphic : Behaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic
	{
	}

	public class Button : Behaviour
	{
		public UnityEvent onClick = new UnityEvent ();

		internal override Component copy ()
		{
			Button b = (Button)base.copy ();
			b.onClick = new UnityEvent ();
			return b;
		}
	}

	public class InputField : Behaviour
	{
		public string text = "";
	}

	public class Toggle : Behaviour
	{
		bool on;
		public UnityEvent<bool> onValueChanged = new UnityEvent<bool> ();

		// As in Unity, a change of value calls the listeners.
		public bool isOn {
			get { return on; }
			set {
				if (on != value) {
					on = value;
					onValueChanged.Invoke (value);
				}
			}
		}
	}
}

namespace UnityEngine.UI.Extensions
{
	public class UILineRenderer : MonoBehaviour
	{
	}
}

namespace ProgressBar
{
	public class ProgressRadialBehaviour : UnityEngine.MonoBehaviour
	{
	}
}

// Only so that the files' imports of these namespaces compile.
namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
	}
}
