/*
 * Idle character state: it logs on entry, then does nothing each frame or on exit, so the
 * character stays where it is.
 */
using UnityEngine;

public class CharaIdleFSM : BaseFSM {
    public CharaIdleFSM() {
    }

    public override void OnStart(GameBehaviour self) {
        Debug.Log("CharaIdleFSM");
    }

    public override void OnUpdate(GameBehaviour self) {
    }

    public override void OnDestroy(GameBehaviour self) {
    }
}
