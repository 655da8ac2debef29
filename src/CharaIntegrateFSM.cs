/*
 * Spins a character one full turn around a point offset from its first route tile while clearing
 * tiles, then returns it to walking. OnStart sets up the spin, clears tiles before that tile and
 * creates the combination effect. OnUpdate advances the rotation and a rest timer each frame. At
 * the halfway point it clears the tile behind and its movable neighbours; at the end it re-enables
 * animation, sets step on partners at the same depth and hands off to walking. The shared step
 * field makes the halfway clear run once, and the tutorial starts at step 1, which skips it.
 */
using UnityEngine;
using System.Collections.Generic;
using BrateNor;
using SolsaVex;

public class CharaIntegrateFSM : BaseFSM {
    public CharaIntegrateFSM() {
    }
    
    // ずらす方向
    private static Vector3[] CLEAN_DIR = {
        new Vector3(-1,-1, 0),
        new Vector3( 1,-1, 0),
        new Vector3(-1, 1, 0),
        new Vector3( 1, 1, 0),
        new Vector3(-1, 0, 0),
        new Vector3( 0,-1, 0),
        new Vector3( 1, 0, 0),
        new Vector3( 0, 1, 0),
    };

    public override void OnStart(GameBehaviour self) {
        CharaBehaviour me = self as CharaBehaviour;
        me.isTweenComplete = false;
        
        RouteInfo route_info = me.routeInfos[0];
        me.spinPivot    = route_info.tile.GetDrawPosition() + new Vector3(0.32f,0.32f,0);
        // The rest time is a second limit on the spin: the spin ends when either the rotation or
        // the timer runs out.
        me.spinRestTime = SingletonBehaviour<TweenTimer>.Instance.NextRestTime(false);
        
        // Starting at 180 makes the target 540, one full turn, and the halfway check fires once
        // the rotation reaches 360.
        me.spinRot          = 180;
        me.spinTargetRot    = (me.spinRot + 360);

        me.SetAnimationEnabled(false);
        me.UpdateSpin();

        // this以前
        me.ClearTileBefore(route_info.tile,Dir.NONE,Dir.NONE);
        
        if (me.isTutorial) {
            me.step = 1;
            SingletonBehaviour<ObjectManager>.Instance.CreateTutorialCombinationEffect(me);
        }
        else {
            me.step = 0;
            // The effect sits at the spin pivot, one unit further in z than the character's drawn
            // position.
            SingletonBehaviour<ObjectManager>.Instance.CreateCombinationEffect(
                new Vector3(me.spinPivot.x,me.spinPivot.y,me.GetDrawPosition().z + 1)
            );
        }

        SingletonBehaviour<SoundWrapper>.Instance.PlaySE("se11_1",1f,SE.BATTLE);
    }
    
    public override void OnUpdate(GameBehaviour self) {
        CharaBehaviour me = self as CharaBehaviour;
        
        // Degrees per frame, scaled so that 360 takes MoveTime seconds at speed 1; for example
        // MoveTime 0.5, deltaTime 0.02 and speed 1 give 14.4 degrees.
        float spin_value = ( (360f*Time.deltaTime) / (SingletonBehaviour<TweenTimer>.Instance.MoveTime) ) * me.GetSpeed();
        
        me.spinRot          += spin_value;
        me.spinRestTime     -= Time.deltaTime * me.GetSpeed();
        me.UpdateSpin();

        // 終了判定
        if( me.spinTargetRot <= me.spinRot || me.spinRestTime <= 0.0f ) {
            me.SetAnimationEnabled(true);
            // Sets step to 1 on other characters routed through the same tile at the same depth.
            this._restart(me);
            me.ChangeWalkState();
        }

        // かたづける
        if (me.step == 0) {
            // Halfway test: the rotation has passed the target minus 180, or the rest time is
            // below half of MoveTime; step++ makes it fire only once.
            if( (me.spinTargetRot - 180) <= me.spinRot || me.spinRestTime <= (SingletonBehaviour<TweenTimer>.Instance.MoveTime)*0.5f ) {
                me.step ++;

                RouteInfo route_info = me.routeInfos[0];
                // The position is cast to int after each offset is added; for example (3,4) plus
                // (-1,-1) looks up tile (2,3).
                Vector3 position    = route_info.tile.GetPosition();

                // 後ろを片付ける
                me.ClearTileAfter(route_info);

                SingletonBehaviour<TileEffectManager>.Instance.PlayCleanEffect(route_info.tile,"Integrate");
                SingletonBehaviour<TileEffectManager>.Instance.PlayCleanStarEffect(route_info.tile);
                
                // 周り
                for (int i = 0; i < 8; i ++) { //8方向
                    Tile tile = SingletonBehaviour<TileManager>.Instance.GetTile((int)(position.x+CLEAN_DIR[i].x),(int)(position.y+CLEAN_DIR[i].y));
                    // A null result means there is no tile at that spot; only tiles that pass
                    // IsMove get the effects and are cleaned.
                    if (tile != null && tile.IsMove()) {
                        SingletonBehaviour<TileEffectManager>.Instance.PlayCleanEffect(tile,"Integrate");
                        SingletonBehaviour<TileEffectManager>.Instance.PlayCleanStarEffect(tile);
                        tile.Clean();
                    }
                }
            }
        }
    }

    private void _restart(CharaBehaviour chara) {
        // Only partners whose route entry has this same depth are reset below.
        int depth = chara.routeInfos[0].depth;

        // 隣を復帰させる
        List<RouteInfo> infos = new List<RouteInfo>();
        chara.routeInfos[0].tile.GetRouteInfos(ref infos);
        foreach (RouteInfo info in infos) {
            // The loop skips empty entries, this character itself, and entries at another depth.
            if (info.IsEmpty()) continue;
            if (info.chara == chara) continue;
            if (info.depth != depth) continue;
            // In both spin states, step 1 means the step==0 halfway clear counts as already done,
            // so it is skipped.
            info.chara.step = 1;
        }
    }
}
