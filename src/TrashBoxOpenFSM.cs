/*
 * Opens the trash box, keeps it open for openTime, then closes it and requests trash_box_idle.
 * step drives the sequence: 0 waits for the open animation, 1 counts down openTime, and 2 waits
 * for the close animation.
 */
using UnityEngine;
using BrateNor;
using SolsaVex;

// ゴミを受け入れ
public class TrashBoxOpenFSM : BaseFSM {
    public TrashBoxOpenFSM() {
    }
    
    public override void OnStart(GameBehaviour self) {
        Debug.Log("TrashBoxOpenFSM");
        TrashBoxBehaviour me = self as TrashBoxBehaviour;

        // The open animation starts only when step is 0, so a re-entry mid-sequence keeps its
        // current phase.
        if (me.step == 0) {
            me.step = 0;
            me.SetAnimation("open",true);
        }
        
        if (!self.isTitle) {
            SingletonBehaviour<SoundWrapper>.Instance.PlaySE("se15_1",1f,SE.BATTLE);
        }
    }
    
    public override void OnUpdate(GameBehaviour self) {
        TrashBoxBehaviour me = self as TrashBoxBehaviour;
        switch (me.step) {
        case 0:
            if (me.isAnimationEnd) {
                me.step ++;
            }
            break;
        case 1:
            me.openTime -= Time.deltaTime;
            if (me.openTime <= 0.0f) {
                // openTime is clamped to 0 once it runs out.
                me.openTime = 0.0f;
                me.SetAnimation("close",true);
                if (!self.isTitle) {
                    SingletonBehaviour<SoundWrapper>.Instance.PlaySE("se16_1",1f,SE.BATTLE);
                }
                me.step ++;
            }
            break;
        case 2:
            if (me.isAnimationEnd) {
                me.step = 0;
                // step is reset for the next opening, and idle is requested through requestState
                // instead of a direct ChangeState.
                me.requestState = "trash_box_idle";
            }
            break;
        }
    }
}
