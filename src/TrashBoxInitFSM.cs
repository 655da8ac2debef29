/*
 * Initial trash box state: it logs, then switches at once to trash_box_idle.
 */
using UnityEngine;
using SolsaVex;

public class TrashBoxInitFSM : BaseFSM {
    public TrashBoxInitFSM() {
    }
    
    public override void OnStart(GameBehaviour self) {
        Debug.Log("TrashBoxInitFSM");
        SingletonBehaviour<FSMManager>.Instance.ChangeState(self,"trash_box_idle");
    }
}
