using SolsaVex;
using UnityEngine;

// 移動終了
public class CharaWalkEndFSM : BaseFSM {
    public CharaWalkEndFSM() {
    }

    /// <summary>
    /// Takes the remaining routeInfo, if any, and clears it; an empty route only stands.
    /// </summary>
    public override void OnStart(GameBehaviour self) {
        Debug.Log("CharaWalkEndFSM");

        CharaBehaviour self_chara   = self as CharaBehaviour;
        if (0 < self_chara.routeInfos.Count) {
            RouteInfo      route_info   = self_chara.routeInfos[0];

            self_chara.ClearTileAfter(route_info);

            self_chara.moveCount ++;
            self_chara.routeInfos.RemoveAt(0);
        }
        
        self_chara.SetAnimation(self_chara.GetDir2AnimationName("stand",Dir.NONE,Dir.NONE),true);
    }
}
