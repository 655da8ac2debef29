using UnityEngine;

namespace SolsaVex
{
	/// <summary>
	/// A button with three looks: Normal, Press (held down) and Disable, shown through its UIButton's
	/// state. The UIButton takes clicks unless it is disabled.
	/// </summary>
	public class ToggleButton : MonoBehaviour
	{
		public enum State
		{
			Normal,
			Press,
			Disable,
		}

		public State state { get; private set; }

		public void Set(State state)
		{
			this.state = state;
			var button = GetComponent<UIButton>();
			if(button != null){
				button.isEnabled = state != State.Disable;
				if(state == State.Press){
					button.state = UIButtonColor.State.Pressed;
				}
			}
		}
	}
}
