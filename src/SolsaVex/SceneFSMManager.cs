using System.Collections.Generic;

namespace SolsaVex
{
	/// <summary>
	/// State machine of a scene: named states of one owner, one of them current.
	/// </summary>
	public class SceneFSMManager<T>
	{
		T owner;
		Dictionary<string, FSMState<T>> states = new Dictionary<string, FSMState<T>>();
		FSMState<T> current = null;

		public SceneFSMManager(T owner)
		{
			this.owner = owner;
		}

		public void RegisterState(string name, FSMState<T> state)
		{
			state.stateName = name;
			state.RegisterEntity(owner);
			states[name] = state;
		}

		/// <summary>
		/// Ends the current state (OnDestroy) and starts the named one (OnStart).
		/// </summary>
		public void ChangeState(string name)
		{
			if(current != null){
				current.OnDestroy();
			}
			current = states[name];
			current.OnStart();
		}

		public void Update()
		{
			if(current != null){
				current.OnUpdate();
			}
		}

		/// <summary>
		/// Passes the name of the button being clicked (NGUI's UIButton.current) to the current state.
		/// </summary>
		public void OnClick()
		{
			if(current != null){
				current.OnClick(UIButton.current.name);
			}
		}
	}
}
