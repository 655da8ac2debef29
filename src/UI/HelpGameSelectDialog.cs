/*
 * Help menu shown during play: while it is open it parks the option dialog 10000 units away and
 * restores it on Hide, and each help button opens a tutorial for a fixed stage index. tutorialDisp
 * sets play speed to 1, makes the tutorial the active layer, hides walk counters and parks this
 * dialog off-screen. The tutorial's close callback, resume, undoes each of these, sets play speed
 * back to 0 and rebinds the Android back key to Hide.
 */
using UnityEngine;

using SolsaVex;
using Garvevik;
using BrateNor;

namespace UI
{
	public class HelpGameSelectDialog : DialogBehaviour
	{
		[SerializeField] global::Game.Scene.GameScene entity;
		[SerializeField] OptionGameDialog optionDialog;

		Vector3 optionLocalPositionLog = new Vector3();
		Vector3 localPositionLog = new Vector3();

		public override void Show(OnEventCallback closed)
		{
			base.Show(closed);

			// Saved before the move so Hide can put the option dialog back.
			optionLocalPositionLog = optionDialog.transform.localPosition;
			optionDialog.transform.localPosition = new Vector3( 10000f,10000f,10000f );
		}

		public override void Hide(int selected = 0)
		{
			optionDialog.transform.localPosition = optionLocalPositionLog;

			// Always reports selection 0, whatever value is passed.
			base.Hide(0);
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
				tutorialDisp( 18 );
				break;
			case "ButtonHelpSelect1":
				tutorialDisp( 25 );
				break;
			case "ButtonHelpSelect2":
				tutorialDisp( 13 );
				break;
			case "ButtonHelpSelect3":
				tutorialDisp( 10 );
				break;
			}
		}

		void tutorialDisp( int stage_index )
		{
			// 決定音
			SoundWrapper.Instance.PlaySE( "se01_2" );

			entity.SetPlaySpeed( 1.0f );
			ActiveLayerManager.Instance.active = GameDefine.ActiveTutorialDialog;
			foreach (var chara in ObjectManager.Instance.charas)
			{
				chara.walkCounter.SetState( UIWalkCounter.STATE.HIDE );
			}
			// The position saved here is what resume restores.
			localPositionLog = transform.localPosition;
			transform.localPosition = new Vector3( 10000f,10000f,10000f );
			Tutorial.Instance.CreateTutorialDialog( stage_index, new TutorialDialog.OnEventCallback( ()=>
				{
					resume();
				} )
			);
		}

		void resume()
		{
			// キャンセル音
			SoundWrapper.Instance.PlaySE( "se02_2" );

			entity.SetPlaySpeed( 0.0f );
			ActiveLayerManager.Instance.active = GameDefine.ActiveHelpSelectDialog;
			foreach (var chara in ObjectManager.Instance.charas)
			{
				chara.walkCounter.SetState( UIWalkCounter.STATE.NORMAL );
			}
			transform.localPosition = localPositionLog;
			SingletonMonoBehaviour<GarvevikSystem>.Instance.SetAndroidBackKeyAction(  ()=>
				{
					Hide();
				} );
		}
	}
}
