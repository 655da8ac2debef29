/*
 * Idle trash state: it logs its name on entry and does nothing per frame.
 */
using UnityEngine;

// 何もしない状態
public class TrashIdleFSM : BaseFSM {
    public TrashIdleFSM() {
    }
    
    public override void OnStart(GameBehaviour self) {
        Debug.Log("TrashIdleFSM");
    }
    
    public override void OnUpdate(GameBehaviour self) {
    }
}
