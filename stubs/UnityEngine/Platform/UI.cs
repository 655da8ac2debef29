// Stand-in for Unity's uGUI (UnityEngine.UI Graphic/Image/Text/Button, UnityEngine.EventSystems UIBehaviour/EventSystem): plain state, draws nothing.
namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour { }

	public class EventSystem : UIBehaviour { }
}

namespace UnityEngine.UI
{
	public class Graphic : UnityEngine.EventSystems.UIBehaviour
	{
		public Color color { get; set; } = Color.white;
	}

	public class Image : Graphic { }

	public class Text : Graphic, IScreenText
	{
		public string text { get; set; }
		public string ScreenText { get { return text; } }
	}

	// A tap (the player's OnClick message) calls the button's listeners: a method by name on the
	// target, given intArgument when it takes an int, as a persistent UnityEvent call does.
	public class Button : MonoBehaviour
	{
		public class Call { public MonoBehaviour target; public string methodName; public int intArgument; }

		public System.Collections.Generic.List<Call> onClick = new System.Collections.Generic.List<Call>();

		void OnClick()
		{
			foreach (Call c in onClick) {
				var m = c.target.GetType().GetMethod(c.methodName);
				m.Invoke(c.target, m.GetParameters().Length == 1 ? new object[] { c.intArgument } : null);
			}
		}
	}
}
