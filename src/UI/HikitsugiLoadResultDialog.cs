/*
 * After a transfer load, OK plays the confirm sound and reloads BootScene, restarting from the
 * boot scene.
 */
using UnityEngine;

using SolsaVex;
using Garvevik;
using BrateNor;

namespace UI
{
	public class HikitsugiLoadResultDialog : DialogBehaviour
	{
		public void OnClick()
		{
			switch (UIButton.current.name)
			{
			case "ButtonHikitsugiLoadResultOK":
				SoundWrapper.Instance.PlaySE( "se01_2" );
				Application.LoadLevel("BootScene");
				break;
			}
		}
	}
}
