/*
 * Throws a trash item from the sweeper to the trash box. OnStart counts the item in trashedCounts
 * by gameId and resets step. OnUpdate waits out interval, then shows the item at the sweeper and
 * starts DOTween tweens. The item moves linearly in x and z and arcs up then down in y, all over
 * 0.4 seconds. Step 1 then idles, and completion of the x tween calls ThrowTweenComplete.
 */
using UnityEngine;
using SolsaVex;
using BrateNor;
using DG.Tweening;

// ゴミ受け入れ
public class TrashDustFSM : BaseFSM {
    private const float DUST_START_OFFSET_Y= 0.32f;
    private const float DUST_THROW_HEIGHT  = 1;

    public TrashDustFSM() {
    }
    
    public override void OnStart(GameBehaviour self) {
        Debug.Log("TrashDustFSM");

        TrashBehaviour me = self as TrashBehaviour;
        SingletonBehaviour<TileManager>.Instance.trashedCounts[ self.gameId ] ++;
        me.step = 0;
    }
    
    public override void OnUpdate(GameBehaviour self) {
        TrashBehaviour me = self as TrashBehaviour;
        switch (me.step) {
        case 0:
            me.interval -= Time.deltaTime;
            if (me.interval <= 0) {

                // Both end points are raised by DUST_START_OFFSET_Y and placed at half the sprite
                // depth.
                Vector3 iPos    = new Vector3(me.sweeper.GetDrawPosition().x,me.sweeper.GetDrawPosition().y + DUST_START_OFFSET_Y,(me.spriteDepth*0.5f));
                Vector3 oPos    = new Vector3(me.trashBox.GetDrawPosition().x,me.trashBox.GetDrawPosition().y + DUST_START_OFFSET_Y,(me.spriteDepth*0.5f));
                // The peak sits halfway between the two heights plus DUST_THROW_HEIGHT; from 0 and
                // 2 the peak is 2.
                float   JumpMiddleY = ( iPos.y + oPos.y ) * 0.5f + DUST_THROW_HEIGHT;

                // 移動させるオブジェクトを表示にする
                me.SetActive(true);
                me.SetDrawPosition(iPos);

                float aniwide=0.4f;
                
                // Only the x tween carries the completion callback; the y sequence is two halves
                // of 0.4 seconds, so all three motions end together.
                me.cacheTransform.DOLocalMoveX(oPos.x,aniwide).SetEase(Ease.Linear).OnComplete(me.ThrowTweenComplete);
                me.cacheTransform.DOLocalMoveZ(oPos.z,aniwide).SetEase(Ease.Linear);
                
                Sequence jumpSequence = DOTween.Sequence();
                // The rise eases out so it slows at the peak, and the fall eases in so it speeds
                // up.
                jumpSequence.Append(me.cacheTransform.DOLocalMoveY(JumpMiddleY,aniwide*0.5f).SetEase(Ease.OutCubic));
                jumpSequence.Append(me.cacheTransform.DOLocalMoveY(oPos.y,aniwide*0.5f).SetEase(Ease.InCubic));

                // AUDIO
                int se_num = 0;
                switch (self.gameId) {
                case Tile.STATE_TRAMP:
                    se_num = 9;
                    break;
                case Tile.STATE_DIAMOND:
                    se_num = 10;
                    break;
                }

                if (!self.isTitle) {
                    // Tramp gives se09_1, diamond se10_1, and any other id se00_1.
                    SingletonBehaviour<SoundWrapper>.Instance.PlaySE(System.String.Format("se{0:D2}_1",se_num),1f,SE.BATTLE);
                }

                me.step ++;
            }
            break;
        case 1:
            break;
        }
    }
}
