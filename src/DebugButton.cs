/*
 * Toggles the debug dialog object on each click and logs the state it switches to.
 */
using UnityEngine;

public class DebugButton : SolsaVex.SystemBehaviour {
	[SerializeField] GameObject debugDialog;

	public void OnClick() {
		Debug.Log("DebugDialog : " + !debugDialog.activeSelf);
		debugDialog.SetActive(!debugDialog.activeSelf);
	}
}
