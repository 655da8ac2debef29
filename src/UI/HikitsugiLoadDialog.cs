/*
 * Confirmation step before a data-transfer load: OK opens HikitsugiLoadInputDialog, and closing
 * that dialog also hides this one.
 */
using UnityEngine;

using SolsaVex;
using Garvevik;
using BrateNor;

namespace UI
{
	public class HikitsugiLoadDialog : DialogBehaviour
	{
		[SerializeField] HikitsugiLoadInputDialog hikitsugiLoadInputDialog;

		public void OnClick()
		{
			switch (UIButton.current.name)
			{
			case "ButtonHikitsugiLoadCancel":
				SoundWrapper.Instance.PlaySE( "se02_2" );
				Hide();
				break;

			case "ButtonHikitsugiLoadOK":
				SoundWrapper.Instance.PlaySE( "se01_2" );
				Show(false);
				// The back key now closes the input dialog, not this one.
				SingletonMonoBehaviour<GarvevikSystem>.Instance.SetAndroidBackKeyAction( delegate() { 
					hikitsugiLoadInputDialog.Hide();
				});
				hikitsugiLoadInputDialog.Show(delegate (int selected) {
					Hide();
				});
				break;
			}
		}
	}
}
