/*
 * Finished state: on entry it only logs its name and does nothing else.
 */
using UnityEngine;

// 掃除完了
public class CharaFinishFSM : BaseFSM {
    public CharaFinishFSM() {
    }

    public override void OnStart(GameBehaviour self) {
        Debug.Log("CharaFinishFSM");
    }
}
