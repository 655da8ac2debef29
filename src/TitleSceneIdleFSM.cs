/*
 * Title screen idle state that shows the title buttons and gates input with entity.step. Clicks
 * are accepted at 0 and ignored at 1, once a scene load or quit has begun. The back key toggles
 * the exit dialog. While that dialog is shown the start and link buttons do nothing, but its own
 * cancel and OK buttons still work. OK sets step to 1 and quits after 0.2 seconds.
 */
using SolsaVex;
using BrateNor;

// -----------------------------------------------------------------------------------------------
// TitleSceneIdleFSM
// -----------------------------------------------------------------------------------------------
public class TitleSceneIdleFSM : FSMState <Game.Scene.TitleScene>
{
    // Start is called at Step time only.
    public override void OnStart()
    {
        entity.buttons.SetActive( true );

        entity.step = 0;

        SingletonMonoBehaviour<GarvevikSystem>.Instance.SetAndroidBackKeyAction( AndroidBackKeyAction );
    }

    // 戻るキー
    public void AndroidBackKeyAction()
    {
        entity.exitDialog.SetActive( !entity.exitDialog.activeSelf );
    }

    public override void OnClick(string click_object)
    {
        if (entity.step != 0) return;

        switch (click_object) {
            case "StartButton":
                // 終了画面が表示されている場合はしない
                if (entity.exitDialog.activeSelf) return;
                // step is set first, so repeated taps in later frames are dropped by the check at
                // the top.
                entity.step = 1;

                SoundWrapper.Instance.PlaySE( "se01_2" );

                entity.startButton.Set( ToggleButton.State.Press );

                // The back key action is cleared before loading, so the exit dialog can't be
                // toggled during the transition.
                SingletonMonoBehaviour<GarvevikSystem>.Instance.SetAndroidBackKeyAction( null );
                SceneManager.Instance.Load( "StageSelectScene", 0.5f, "ColorFadeTransition" );
                break;

            case "GarvevikButton":
                // 終了画面が表示されている場合はしない
                if (entity.exitDialog.activeSelf) return;
    
                SoundWrapper.Instance.PlaySE( "se01_2" );

                // The link buttons open their URL after GameDefine.OpenURLDelay and leave step at
                // 0, so the title stays usable afterwards.
                entity.DelayAction( GameDefine.OpenURLDelay, delegate() {
                    UnityEngine.Application.OpenURL( ClientGarvevikConfig.GarvevikURL );
                } );
                break;

            case "DortedorButton":
                // 終了画面が表示されている場合はしない
                if (entity.exitDialog.activeSelf) return;
    
                SoundWrapper.Instance.PlaySE( "se01_2" );

                entity.DelayAction( GameDefine.OpenURLDelay, delegate() {
                    UnityEngine.Application.OpenURL( ClientGarvevikConfig.DortedorURL );
                } );
                break;

            // 終了をキャンセル
            case "ButtonExitDialogCancel":
                SoundWrapper.Instance.PlaySE( "se02_2" );

                entity.exitDialog.SetActive( false );
                break;

            // 終了
            case "ButtonExitDialogOK":
                SoundWrapper.Instance.PlaySE( "se01_2" );

                entity.step = 1;

                entity.DelayAction( 0.2f, delegate() {
                    UnityEngine.Application.Quit();
                } );
                break;
        }
    }

    // Update is called once per frame
    public override void OnUpdate()
    {
        entity.UpdateCamera();
    }
 
    // Destroy is called at Step destroy only.
    public override void OnDestroy()
    {
        entity.buttons.SetActive( false );
    }
}
