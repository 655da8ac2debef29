/*
 * Spin for a partner character. It uses the same rotation and timer as the integrate state, but
 * starts from the current spinRot. The route after the first tile is cleared both on entry and
 * again at the halfway point. It adds no effects and no neighbour cleaning, then returns the
 * character to walking.
 */
using UnityEngine;
using BrateNor;
using SolsaVex;
using DG.Tweening;

public class CharaIntegrateSubFSM : BaseFSM {
    public CharaIntegrateSubFSM() {
    }
    
    public override void OnStart(GameBehaviour self) {
        CharaBehaviour me = self as CharaBehaviour;
        me.step = 0;
        me.isTweenComplete = false;
        
        RouteInfo route_info = me.routeInfos[0];
        me.spinPivot        = route_info.tile.GetDrawPosition() + new Vector3(0.32f,0.32f,0);
        me.spinRestTime     = SingletonBehaviour<TweenTimer>.Instance.NextRestTime(false);
        // spinRot is not reset here, so the target is one turn past wherever the spin currently
        // stands.
        me.spinTargetRot    = (me.spinRot + 360);

        me.SetAnimationEnabled(false);
        me.UpdateSpin();

        // 始点から後
        me.ClearTileAfter(me.routeInfos[0]);
    }
    
    public override void OnUpdate(GameBehaviour self) {
        CharaBehaviour me = self as CharaBehaviour;
        
        float spin_value = ( (360f*Time.deltaTime) / (SingletonBehaviour<TweenTimer>.Instance.MoveTime) ) * me.GetSpeed();
        
        me.spinRot          += spin_value;
        me.spinRestTime     -= Time.deltaTime * me.GetSpeed();
        me.UpdateSpin();

        // The halfway clear is checked before the end test, so a frame that reaches the end with
        // step still 0 does the clear first.
        if (me.step == 0) {
            if( (me.spinTargetRot - 180) <= me.spinRot || me.spinRestTime <= (SingletonBehaviour<TweenTimer>.Instance.MoveTime)*0.5f ) {
                me.step ++;

                RouteInfo route_info = me.routeInfos[0];

                // 後ろを片付ける
                me.ClearTileAfter(route_info);
            }
        }

        // 終了判定
        if( me.spinTargetRot <= me.spinRot || me.spinRestTime <= 0.0f ) {
            me.SetAnimationEnabled(true);
            me.ChangeWalkState();
        }
    }
}
