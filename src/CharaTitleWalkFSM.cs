/*
 * Title-screen walking: each entry into this state moves the character along routeInfos[0].
 * OnStart starts the move, sets the walk animation and clears tiles before the entry. OnUpdate
 * reacts to half- and full-completion flags from the move. At half it draws the line to the next
 * entry and clears behind. At full it drops the entry, asks the title scene for a new route when
 * the list is empty, and re-enters this same state so the next entry starts.
 */
using UnityEngine;
using BrateNor;
using SolsaVex;

// キャラクター歩行しながら片付け
public class CharaTitleWalkFSM : BaseFSM {
    public CharaTitleWalkFSM() {
    }
    
    public override void OnStart(GameBehaviour self) {
        CharaBehaviour self_chara = self as CharaBehaviour;
        RouteInfo route_info = self_chara.routeInfos[0];

        int from    = route_info.from;
        int to      = route_info.to;
        
        self_chara.Move(route_info.tile, from, to);

        // When both ends are NONE the entry does not move, and the current animation is kept.
        if (to != Dir.NONE || from != Dir.NONE) {
            self_chara.animationDir = to;
            self_chara.SetAnimation(
                self_chara.GetDir2AnimationName(
                    "walk",
                    from,
                    to
                )
            ,true);
        }
        
		// A missing end takes the reverse of the other end; for example from NONE and to RIGHT(1)
		// give start LEFT(3) and end RIGHT.
		int start = (from == Dir.NONE ? Dir.GetRevDir(to)   : from);
		int end   = (to   == Dir.NONE ? Dir.GetRevDir(from) : to  );
        
        self_chara.ClearTileBefore(route_info.tile,start,end);
    }
    
    public override void OnUpdate(GameBehaviour self) {
        CharaBehaviour self_chara = self as CharaBehaviour;
        if (self_chara.isTweenHalfComplete) {
            // Each flag is cleared when used, so its block runs once per move.
            self_chara.isTweenHalfComplete = false;

            RouteInfo route_info    = self_chara.routeInfos[0];

            // ラインを表示
            if (1 < self_chara.routeInfos.Count) {
                self_chara.MoveTile(route_info,self_chara.routeInfos[1]);
            }

            // 前を片付ける
            self_chara.ClearTileAfter(route_info);

            route_info.Clear();
            self_chara.moveCount ++;
        }

        if (self_chara.isTweenComplete) {
            self_chara.isTweenComplete = false;
            
            RouteInfo route_info = self_chara.routeInfos[0];
            // The finished entry is removed both from its tile's routes and from this character's
            // list.
            route_info.tile.routes.Remove(route_info);
            self_chara.routeInfos.RemoveAt(0);

            if (self_chara.routeInfos.Count == 0) {
                // The character's index in ObjectManager.charas selects the route to create, and
                // index 1 also resets the camera.
                int title_chara_num = SingletonBehaviour<ObjectManager>.Instance.charas.IndexOf(self_chara);
                Game.Scene.TitleScene.CreateRoute(title_chara_num);
                if (title_chara_num == 1)
                {
                    Game.Scene.TitleScene.ResetCamera();
                }
            }
            SingletonBehaviour<FSMManager>.Instance.ChangeState(self_chara,"chara_title_walk");
        }
    }
}
