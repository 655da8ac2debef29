/*
 * Runs while the tutorial dialog is shown. It unpauses the dialog, sets the scene buttons for the
 * tutorial, and lets both the back key and ExitButton leave for the stage select scene. Once the
 * dialog is hidden and no fade is running, it fades in and moves to GameSceneIdle. On leaving, it
 * ends the tutorial and turns every character's counter back on.
 */
using UnityEngine;
using SolsaVex;
using BrateNor;
 
// -----------------------------------------------------------------------------------------------
// GameSceneTutorialFSM
// -----------------------------------------------------------------------------------------------
public class GameSceneTutorialFSM : FSMState <Game.Scene.GameScene>
{
    // Start is called at Step time only.
    public override void OnStart()
    {
        entity.tutorialDialog.pause = false;

        entity.SetButtons( true, false, ToggleButton.State.Disable, ToggleButton.State.Disable, false );
        SingletonMonoBehaviour<GarvevikSystem>.Instance.SetAndroidBackKeyAction( AndroidBackKeyAction );
    }

    public void AndroidBackKeyAction()
    {
        entity.ExitScene("StageSelectScene", true);
    }
 
    public override void OnClick(string click_object)
    {
        if (entity.fading) return;

        switch (click_object)
        {
            case "ExitButton":
                SoundWrapper.Instance.PlaySE("se02_2");

                entity.ExitScene("StageSelectScene", true);
                break;
        }
    }
 
    public override void OnUpdate()
    {
        // チュートリアルが終了したら
        if (!SingletonBehaviour<Tutorial>.Instance.tutorialDialog.gameObject.activeSelf && !entity.fade.fading) {
            // The state change waits for the fade's completion callback instead of happening in
            // this frame.
            entity.fade.FadeIn(Vector3.zero, 0.5f, delegate() {
                entity.FSM.ChangeState( "GameSceneIdle" );
            });
        }
    }
 
    // Destroy is called at Step destroy only.
    public override void OnDestroy()
    {
        SingletonBehaviour<Tutorial>.Instance.isPlay = false;

        foreach (CharaBehaviour c in SingletonBehaviour< ObjectManager >.Instance.charas) {
            c.SetActiveCounter(true);
        }
    }
}
