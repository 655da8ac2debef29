/*
 * Walks a character along its route one entry per move, clearing tiles as it goes. OnStart runs
 * once per entry: it starts the move from routeInfos[0], sets the walk animation and clears tiles
 * before the entry, or goes straight to chara_walk_end when the list is empty. OnUpdate reacts to
 * half- and full-completion flags from the move. At half it draws the line to the next entry,
 * clears behind and plays the step sound outside the title; at completion it hands off to
 * ChangeWalkState.
 */
using UnityEngine;
using BrateNor;
using SolsaVex;

// キャラクター歩行しながら片付け
public class CharaWalkFSM : BaseFSM {
    public CharaWalkFSM() {
    }
    
    public override void OnStart(GameBehaviour self) {
        CharaBehaviour self_chara = self as CharaBehaviour;

        if (self_chara.routeInfos.Count == 0) {
            SingletonBehaviour<FSMManager>.Instance.ChangeState(self,"chara_walk_end");
            return;
        }

        RouteInfo route_info = self_chara.routeInfos[0];
        
        int from    = route_info.from;
        int to      = route_info.to;
        
        self_chara.Move(route_info.tile, from, to);

        // When both ends are NONE the entry does not move, and the current animation is kept.
        if (to != Dir.NONE|| from != Dir.NONE) {
            self_chara.animationDir = to;
            self_chara.SetAnimation(
                self_chara.GetDir2AnimationName(
                    "walk",
                    from,
                    to
                )
            ,true);
        }
        
		// A NONE end is filled with the reverse of the other; for example from UP(0) and to NONE
		// give start UP and end DOWN(2).
		int start = (from == Dir.NONE ? Dir.GetRevDir(to)   : from);
		int end   = (to   == Dir.NONE ? Dir.GetRevDir(from) : to  );
        
        self_chara.ClearTileBefore(route_info.tile,start,end);
    }
    
    public override void OnUpdate(GameBehaviour self) {
        CharaBehaviour self_chara = self as CharaBehaviour;
        if (self_chara.isTweenHalfComplete) {
            self_chara.isTweenHalfComplete = false;
            
            RouteInfo route_info    = self_chara.routeInfos[0];

            // ラインを表示
            if (1 < self_chara.routeInfos.Count) {
                self_chara.MoveTile(route_info,self_chara.routeInfos[1]);
            }

            // 前を片付ける
            self_chara.ClearTileAfter(route_info);

            // moveCount goes up once per entry, at the half-completion point.
            self_chara.moveCount ++;

            if (!self_chara.isTitle) {
                SingletonBehaviour<SoundWrapper>.Instance.PlaySE("se05_1",1f,SE.BATTLE);
            }
        }

        if (self_chara.isTweenComplete) {
            self_chara.ChangeWalkState();
        }
    }

    /// <summary>
    /// Returns a unit vector in the plane toward the first route tile. If the character is already
    /// on that tile, it returns moveDir's vector; if no route is left, it returns zero.
    /// </summary>
    Vector3 GetMoveVector(CharaBehaviour self) {
        if (self.routeInfos.Count == 0) {
            return Vector3.zero;
        }
        
        Vector3 tile_pos = self.routeInfos[0].tile.GetPosition();
        Vector3 self_pos = self.GetPosition();

        if(tile_pos==self_pos)
        {
            return Dir.GetDir2Vector(self.moveDir);
        }
        
        Vector3 vec = new Vector3(tile_pos.x-self_pos.x,tile_pos.y-self_pos.y,0);
        return Vector3.Normalize(vec);
    }

    /// <summary>
    /// Returns true when add is at least as long as the flat distance between the points, with z
    /// dropped from both; with marge it also passes add and that distance to Vector3Scale.
    /// </summary>
    bool IsTargetGoal(Vector3 now,Vector3 target, ref Vector3 add, bool marge=false) {
        Vector3 from    = new Vector3(now.x,now.y,0);
        Vector3 to      = new Vector3(target.x,target.y,0);
        
        float length = SolsaVex.Math.Vector3Distance(to,from);

        if (add.magnitude < length) {
            return false;
        }
        if (marge) {
            SolsaVex.Math.Vector3Scale(ref add,length);
        }

        return true;
    }
}
