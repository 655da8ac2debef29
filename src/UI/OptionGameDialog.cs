/*
 * Drives the in-game options panel with the same mute toggles, delayed review link and
 * child-dialog hand-off as OptionDialog, but without the Use, Copy, Movie, Save and Load buttons
 * or the kamcordButton checks. OnClick dispatches on the clicked button's name. Opening a child
 * dialog routes the back key to the child's Hide, and the child's close callback routes it back to
 * this dialog's Hide and restores the option layer. lockButton covers only the review link's delay
 * and is cleared on each Show.
 */
using UnityEngine;
using DG.Tweening;

using BrateNor;

using SolsaVex;

namespace UI
{
	public class OptionGameDialog : DialogBehaviour
	{
		[SerializeField]private GameObject buttonBGM;
		[SerializeField]private GameObject buttonSE;
		[SerializeField]private HelpGameSelectDialog helpSelectDialog;
		[SerializeField]private OkDialog staffDialog;
		[SerializeField]private QuestionDialog questionDialog;
		
		private bool lockButton;


		[SerializeField]private UIButton helpButton;
		/// <summary>
		/// Write-only: true enables helpButton and false disables it; there is no getter.
		/// </summary>
		public bool dispHelpButton
		{
			set{
				helpButton.isEnabled = value;
			}
		}

		void Awake()
		{
			// Only a stored flag of exactly 1 switches a toggle on; otherwise the toggle keeps its
			// scene value.
			if( Data.UserData.Instance.GetInt( "MuteBGM", 0 ) == 1 )
				buttonBGM.GetComponent<UIToggle>().value = true;
			
			if( Data.UserData.Instance.GetInt( "MuteSE", 0 ) == 1 )
				buttonSE.GetComponent<UIToggle>().value = true;
		}

		void Start()
		{
		}
		
		public override void Show( OnEventCallback closed )
		{
			base.Show( closed );

			ActiveLayerManager.Instance.active = GameDefine.ActiveOptionDialog;
            
            // The back key closes this dialog until a child dialog takes it over.
            GarvevikSystem.Instance.SetAndroidBackKeyAction( delegate() {
                Hide();
            });

			lockButton = false;
		}
		
		public override void Hide( int selected = 0 )
		{
			// Resets the layer to ActiveAll before base.Hide, as OptionDialog does.
			ActiveLayerManager.Instance.active = GameDefine.ActiveAll;
			base.Hide( selected );
		}
		
		public void OnClick()
		{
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
					// 0 becomes 1 and any other stored value becomes 0, and then the sound manager
					// toggles the matching output.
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
					// The lock drops further clicks until the delayed URL open fires.
					DelayAction( GameDefine.OpenURLDelay , delegate() {
						lockButton = false;
						Application.OpenURL( Garvevik.Connector.GetReviewURL() );
					});
					break;
					
				case "ButtonContact":
					SingletonBehaviour<SoundWrapper>.Instance.PlaySE("se01_2");
					// Layer value 2 is set here and again by QuestionDialog.Show; the close
					// callback restores ActiveOptionDialog.
					ActiveLayerManager.Instance.active = 2;
                
                    GarvevikSystem.Instance.SetAndroidBackKeyAction( delegate() {
                        questionDialog.Hide();
                    });
                    
                    questionDialog.Show( delegate(int selected) {
                        GarvevikSystem.Instance.SetAndroidBackKeyAction( delegate() {
                            Hide();
                        });
                        ActiveLayerManager.Instance.active = GameDefine.ActiveOptionDialog;
                    } );
					break;

				case "ButtonTutorial":
					SingletonBehaviour<SoundWrapper>.Instance.PlaySE("se01_2");
					// Here the layer is set before the back key is rerouted, the reverse of
					// OptionDialog's tutorial branch; the close callback restores both.
					ActiveLayerManager.Instance.active = GameDefine.ActiveHelpSelectDialog;
					
					GarvevikSystem.Instance.SetAndroidBackKeyAction( delegate() {
						helpSelectDialog.Hide();
					});
					
					helpSelectDialog.Show( delegate(int selected) {
						
						GarvevikSystem.Instance.SetAndroidBackKeyAction( delegate() {
							Hide();
						});
						
						ActiveLayerManager.Instance.active = GameDefine.ActiveOptionDialog;
					} );
					break;
			
			
				case "ButtonStaff":
					SingletonBehaviour<SoundWrapper>.Instance.PlaySE("se01_2");
					
					GarvevikSystem.Instance.SetAndroidBackKeyAction( delegate() {
						staffDialog.Hide();
					});
					
					ActiveLayerManager.Instance.active = 2;
					staffDialog.Show( delegate(int selected) {

						GarvevikSystem.Instance.SetAndroidBackKeyAction( delegate() {
							Hide();
						});
						
						ActiveLayerManager.Instance.active = GameDefine.ActiveOptionDialog;
					} );
					break;
			}
		}
	}
}
