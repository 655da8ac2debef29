/*
 * Help menu whose buttons open tutorials for fixed stage indexes; when a tutorial closes, this
 * menu becomes the active layer again and the Android back key is rebound to close it.
 */
using UnityEngine;
using SolsaVex;
using BrateNor;
using Data;

namespace UI
{
	public class HelpSelectDialog : DialogBehaviour
	{		
		public override void Show(OnEventCallback closed)
		{
			base.Show(closed);
		}

		public void OnClick()
		{
			switch (UIButton.current.name)
			{
				case "ButtonHelpSelectBack":
					SoundWrapper.Instance.PlaySE( "se02_2" );
					Hide();
					break;
			
				case "ButtonHelpSelect0":
					showTutorialDialog( 18 );
					break;
			
				case "ButtonHelpSelect1":
					showTutorialDialog( 25 );
					break;
			
				case "ButtonHelpSelect2":
					showTutorialDialog( 13 );
					break;
			
				case "ButtonHelpSelect3":
					showTutorialDialog( 10 );
					break;
			}
		}
		
		/// <summary>
		/// Unlike the in-game variant, this leaves play speed, walk counters and position untouched
		/// and only switches the active layer.
		/// </summary>
		private void showTutorialDialog( int index )
		{
			// 決定音
			SoundWrapper.Instance.PlaySE( "se01_2" );

			ActiveLayerManager.Instance.active = GameDefine.ActiveTutorialDialog;
			Tutorial.Instance.CreateTutorialDialog( index, ()=>
				{
					ActiveLayerManager.Instance.active = GameDefine.ActiveHelpSelectDialog;
					SingletonMonoBehaviour<GarvevikSystem>.Instance.SetAndroidBackKeyAction(  ()=>
						{					
							Hide();
						} );
				} );
		}
	}
}
