/*
 * Initial trash state: it logs, then switches at once to trash_idle.
 */
using UnityEngine;
using SolsaVex;

public class TrashInitFSM : BaseFSM {
    public TrashInitFSM() {
    }
    
    public override void OnStart(GameBehaviour self) {
        Debug.Log("TrashInitFSM");
        SingletonBehaviour<FSMManager>.Instance.ChangeState(self,"trash_idle");
    }
}
