/*
 * Plays the ending after the init state hands over. entity.step is the progress counter shared by
 * OnUpdate and OnClick. The state waits for the scene fade and holds the text for two seconds. It
 * then fades the text out over about one second, sets every character walking in title mode and,
 * seven seconds later, shows the exit and review buttons. Clicks count only at step 4, and exit
 * moves to step 5 so later clicks are ignored.
 */
using UnityEngine;

using SolsaVex;
using Game.Scene;
using BrateNor;

public class EndingSceneIdleFSM : FSMState<EndingScene> {

	float wait;
	float alpha;

	public override void OnStart()
	{
		alpha = 1.0f;
		wait = 2;
		entity.step = 0;

		SingletonMonoBehaviour< GarvevikSystem >.Instance.SetAndroidBackKeyAction( AndroidBackKeyAction );
	}

	public override void OnUpdate()
	{
		switch (entity.step) {
		case 0:
			if (SceneManager.Instance.IsFading ())
				return;
			entity.step = 1;
			break;
		case 1:		
			wait -= Time.deltaTime;
			if (0 < wait)
				return;
			alpha -= 1.0f * Time.deltaTime;
			if (alpha <= 0) {
				entity.step = 2;
			}
			entity.text.color = new Color (1.0f, 1.0f, 1.0f, alpha);
			break;
		case 2:
		    foreach( CharaBehaviour chara in ObjectManager.Instance.charas ) {
				// This is set inside the loop, so with no characters wait keeps its leftover value
				// from step 1, which is already at or below zero, and step 3 shows the buttons on
				// the next frame.
				wait = 7;

		        chara.SetActiveRoute( false );
		        chara.walkCounter.SetState( UI.UIWalkCounter.STATE.HIDE );
		        chara.UpdateTrace( 0 );
		        chara.SetColor( Color.white );
		        chara.isTitle = true;
		        SolsaVex.SingletonBehaviour< FSMManager >.Instance.ChangeState( chara, "chara_walk_init" );
		    }

		    entity.step = 3;
			break;
		case 3:
			wait -= Time.deltaTime;
			if (wait <= 0) {
				entity.exitButton.SetActive (true);
				entity.reviewButton.SetActive (true);
				entity.step = 4;
			}
			break;
		case 4:
			break;
		case 5:
			break;
		default:
			break;
		}
	}

	public void AndroidBackKeyAction()
	{
	}

	public override void OnClick( string click_object )
	{
		if( entity.step != 4 ) return;

		switch (click_object) {
		case "ButtonExit":
			entity.step = 5;
			SoundWrapper.Instance.PlaySE( "se01_2" );
			SceneManager.Instance.Load( "TitleScene" );
			break;
		case "ButtonReview":
			SoundWrapper.Instance.PlaySE( "se01_2" );
		    entity.DelayAction( GameDefine.OpenURLDelay, delegate() {
				Application.OpenURL( Garvevik.Connector.GetReviewURL() );
			});
			break;
		}
	}

	public override void OnDestroy()
	{
	}
}
