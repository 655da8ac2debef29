// Stand-in for Unity's uGUI (UnityEngine.UI Graphic/Image/Text, UnityEngine.EventSystems UIBehaviour/EventSystem): plain state, draws nothing.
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
}
