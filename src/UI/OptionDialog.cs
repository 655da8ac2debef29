/*
 * Drives the title-side options panel: it mirrors the stored mute flags into its two toggles,
 * sends every click through OnClick by the clicked button's name, and opens child dialogs or
 * external pages. While a child dialog is open, the Android back key and the active layer are
 * handed to that child. The child's close callback hands both back to this dialog and repeats the
 * kamcordButton disable check. lockButton is set before each delayed action and cleared inside it,
 * so clicks during the delay are dropped; Show clears it again on every open.
 */
using UnityEngine;
using DG.Tweening;
using SolsaVex;
using BrateNor;

namespace UI
{
	public class OptionDialog : DialogBehaviour
	{
		[SerializeField]private GameObject buttonBGM;
		[SerializeField]private GameObject buttonSE;
		[SerializeField]private UIButton kamcordButton;

		[SerializeField]private HikitsugiLoadDialog hikitsugiLoadDialog;
		[SerializeField]private HikitsugiSaveDialog hikitsugiSaveDialog;
		[SerializeField]private HelpSelectDialog helpSelectDialog;
		[SerializeField]private QuestionDialog questionDialog;
		[SerializeField]private OkDialog staffDialog;

		/// <summary>
		/// True from the moment a delayed action is scheduled until it fires; OnClick returns at
		/// once while it is set.
		/// </summary>
		private bool lockButton;

		/// <summary>
		/// Only a flag of exactly 1 switches a toggle on; 0 or any other value leaves the toggle as
		/// it was set up in the scene.
		/// </summary>
		void Awake()
		{
			if( Data.UserData.Instance.GetInt( "MuteBGM", 0 ) == 1 )
				buttonBGM.GetComponent<UIToggle>().value = true;
			
			if( Data.UserData.Instance.GetInt( "MuteSE", 0 ) == 1 )
				buttonSE.GetComponent<UIToggle>().value = true;
		}

		public override void Show( OnEventCallback closed )
		{
			base.Show( closed );

			// Sets the active layer to the option dialog's value; Hide resets it to ActiveAll.
			ActiveLayerManager.Instance.active = GameDefine.ActiveOptionDialog;

			if( ! Kamcord.IsEnabled() )
				kamcordButton.isEnabled = false;

			lockButton = false;

			// The back key closes this dialog until a child dialog's branch replaces the action.
			GarvevikSystem.Instance.SetAndroidBackKeyAction( delegate() {
				Hide();
			});
		}

		public override void Hide( int selected = 0 )
		{
			// The layer is reset before base.Hide runs.
			ActiveLayerManager.Instance.active = GameDefine.ActiveAll;
			base.Hide( selected );
		}

		public void OnClick()
		{
			// Clicks are ignored while a delayed action is pending or when no NGUI button raised
			// the event.
			if( lockButton )
				return;

			if( UIButton.current == null )
				return;

			switch (UIButton.current.name)
			{
				case "ButtonBack":
					SingletonBehaviour<SoundWrapper>.Instance.PlaySE("se02_2");
				Hide();
					break;


				case "ButtonBGM":
					// Flips the stored flag so that 0 becomes 1 and any other value becomes 0; the
					// flag is written before the sound manager toggles output.
					Data.UserData.Instance.SetInt( "MuteBGM", Data.UserData.Instance.GetInt( "MuteBGM", 0 ) == 0 ? 1 : 0 );
					Garvevik.SoundManager.Instance.TurnBGMOnOff();
					SingletonBehaviour<SoundWrapper>.Instance.PlaySE("se01_2");
					break;
				case "ButtonSE":
				Data.UserData.Instance.SetInt( "MuteSE", Data.UserData.Instance.GetInt( "MuteSE", 0 ) == 0 ? 1 : 0 );
				Garvevik.SoundManager.Instance.TurnSEOnOff();
					SingletonBehaviour<SoundWrapper>.Instance.PlaySE("se01_2");
					break;

				case "ButtonReview":
					SingletonBehaviour<SoundWrapper>.Instance.PlaySE("se01_2");
					lockButton = true;
					// The URL opens after GameDefine.OpenURLDelay, and the lock stops a second tap
					// from scheduling another open in the meantime.
					DelayAction( GameDefine.OpenURLDelay , delegate() {
						lockButton = false;
						Application.OpenURL( Garvevik.Connector.GetReviewURL() );

						// Once the delay has passed, the kamcordButton check from Show runs again.
						if( ! Kamcord.IsEnabled() )
							kamcordButton.isEnabled = false;
					});
					break;

				case "ButtonContact":
					SingletonBehaviour<SoundWrapper>.Instance.PlaySE("se01_2");
					// This branch uses the literal layer value 2, as the staff branch does, and
					// QuestionDialog.Show sets 2 again and re-registers the back key to its own
					// Hide.
					ActiveLayerManager.Instance.active = 2;
					
					GarvevikSystem.Instance.SetAndroidBackKeyAction( delegate() {
						questionDialog.Hide();
					});
						
					questionDialog.Show( delegate(int selected) {
						GarvevikSystem.Instance.SetAndroidBackKeyAction( delegate() {
							Hide();
						});
						ActiveLayerManager.Instance.active = GameDefine.ActiveOptionDialog;

						if( !Kamcord.IsEnabled() )
							kamcordButton.isEnabled = false;
					} );
					break;

				case "ButtonTutorial":
					SingletonBehaviour<SoundWrapper>.Instance.PlaySE("se01_2");

					GarvevikSystem.Instance.SetAndroidBackKeyAction( delegate() {
						helpSelectDialog.Hide();
					});

					ActiveLayerManager.Instance.active = GameDefine.ActiveHelpSelectDialog;
					helpSelectDialog.Show( delegate(int selected) {

						GarvevikSystem.Instance.SetAndroidBackKeyAction( delegate() {
							Hide();
						});

							ActiveLayerManager.Instance.active = GameDefine.ActiveOptionDialog;

						if( !Kamcord.IsEnabled() )
							kamcordButton.isEnabled = false;
					} );
					break;

				case "ButtonUse":
					SingletonBehaviour<SoundWrapper>.Instance.PlaySE("se01_2");
					lockButton = true;
					DelayAction( GameDefine.OpenURLDelay , delegate() {
						lockButton = false;
						Application.OpenURL( Garvevik.Connector.GetKiyakuURL() );
					});
					break;

				case "ButtonCopy":
					SingletonBehaviour<SoundWrapper>.Instance.PlaySE("se01_2");
					lockButton = true;
					DelayAction( GameDefine.OpenURLDelay , delegate() {
						lockButton = false;
						Application.OpenURL( Garvevik.Connector.GetCopyRightURL() );
					});
					break;

				case "ButtonSave":
					SingletonBehaviour<SoundWrapper>.Instance.PlaySE("se01_2");

					GarvevikSystem.Instance.SetAndroidBackKeyAction( delegate() {
						hikitsugiSaveDialog.Hide();
					});

					// Save and load set the same ActiveHikitugiDialog layer and differ only in
					// which child dialog they show.
					ActiveLayerManager.Instance.active = GameDefine.ActiveHikitugiDialog;
					hikitsugiSaveDialog.Show( delegate(int selected) {

						GarvevikSystem.Instance.SetAndroidBackKeyAction( delegate() {
							Hide();
						});

							ActiveLayerManager.Instance.active = GameDefine.ActiveOptionDialog;

						if( !Kamcord.IsEnabled() )
							kamcordButton.isEnabled = false;
					} );
					break;

				case "ButtonLoad":
					SingletonBehaviour<SoundWrapper>.Instance.PlaySE("se01_2");
					
					GarvevikSystem.Instance.SetAndroidBackKeyAction( delegate() {
						hikitsugiLoadDialog.Hide();
					});
					
					ActiveLayerManager.Instance.active = GameDefine.ActiveHikitugiDialog;
					hikitsugiLoadDialog.Show( delegate(int selected) {

						GarvevikSystem.Instance.SetAndroidBackKeyAction( delegate() {
							Hide();
						});
						
						ActiveLayerManager.Instance.active = GameDefine.ActiveOptionDialog;

						if( !Kamcord.IsEnabled() )
							kamcordButton.isEnabled = false;
					} );
					break;

				case "ButtonMovie":
					SingletonBehaviour<SoundWrapper>.Instance.PlaySE("se01_2");
					lockButton = true;
					// Uses a fixed 0.2 second delay instead of OpenURLDelay before opening the
					// watch view, with the same lock.
					DelayAction( 0.2f , delegate() {
						lockButton = false;
						Kamcord.ShowWatchView();
					});
					break;
				case "ButtonStaff":
					SingletonBehaviour<SoundWrapper>.Instance.PlaySE("se01_2");
					
					GarvevikSystem.Instance.SetAndroidBackKeyAction( delegate() {
						staffDialog.Hide();
					});
					
					// The staff dialog is an OkDialog shown with layer value 2, the same value the
					// contact branch uses.
					ActiveLayerManager.Instance.active = 2;
					staffDialog.Show( delegate(int selected) {

						GarvevikSystem.Instance.SetAndroidBackKeyAction( delegate() {
							Hide();
						});
						
						ActiveLayerManager.Instance.active = GameDefine.ActiveOptionDialog;

						if( !Kamcord.IsEnabled() )
							kamcordButton.isEnabled = false;
					} );
					break;
			}
		}

	}
}
