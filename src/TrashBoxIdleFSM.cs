/*
 * Trash box resting state: it sets the looping idle animation on entry and does nothing per frame.
 */
using UnityEngine;

public class TrashBoxIdleFSM : BaseFSM {
    public TrashBoxIdleFSM() {
    }
    
    public override void OnStart(GameBehaviour self) {
        Debug.Log("TrashBoxIdleFSM");
        TrashBoxBehaviour me = self as TrashBoxBehaviour;
        me.SetAnimation("idle",true);
    }
    
    public override void OnUpdate(GameBehaviour self) {
    }
}
