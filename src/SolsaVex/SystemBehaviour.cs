using System;
using System.Collections;
using UnityEngine;

namespace SolsaVex
{
	/// <summary>
	/// Base of the project's behaviours: a delayed call and a switch for the whole object.
	/// </summary>
	public class SystemBehaviour : MonoBehaviour
	{
		/// <summary>
		/// Runs the action after the given seconds of game time (a coroutine on this component).
		/// </summary>
		public void DelayAction(float delay, Action action)
		{
			StartCoroutine(delayAction(delay, action));
		}

		IEnumerator delayAction(float delay, Action action)
		{
			yield return new WaitForSeconds(delay);
			action();
		}

		public virtual void SetActive(bool active)
		{
			gameObject.SetActive(active);
		}
	}
}
