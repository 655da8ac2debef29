/*
 * Sets a looping stand animation, then switches at once to chara_idle, whose OnStart runs inside
 * this one.
 */
using UnityEngine;
using SolsaVex;

// キャラクターイニシャライズ
public class CharaInitFSM : BaseFSM {
    public CharaInitFSM() {
    }

    public override void OnStart(GameBehaviour self) {
        Debug.Log("CharaInitFSM");
        CharaBehaviour me = self as CharaBehaviour;
        me.SetAnimation("stand", true);
        SingletonBehaviour<FSMManager>.Instance.ChangeState(self, "chara_idle");
    }
}
