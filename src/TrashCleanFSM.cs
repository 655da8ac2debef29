/*
 * Hides a trash item and plays a sound chosen by its gameId; only the heart case also counts the
 * item in trashedCounts.
 */
using UnityEngine;
using BrateNor;
using SolsaVex;

public class TrashCleanFSM : BaseFSM {
    public TrashCleanFSM() {
    }
    
    public override void OnStart(GameBehaviour self) {
        Debug.Log("TrashCleanFSM");
        TrashBehaviour me = self as TrashBehaviour;
        me.SetActive(false);

        int se_num = 0;
        int se_tone = 2;
        switch (self.gameId) {
        case Tile.STATE_TRAMP:
            se_num = 6;
            break;
        case Tile.STATE_HEART:
            se_num = 8;
            se_tone = 1;
            SingletonBehaviour<TileManager>.Instance.trashedCounts[self.gameId] ++;
            break;
        case Tile.STATE_DIAMOND:
            se_num = 7;
            break;
        }

        if (!self.isTitle) {
            // The name is a two-digit number plus a tone; for example heart gives se08_1, diamond
            // se07_2, and an unmatched id se00_2.
            SingletonBehaviour<SoundWrapper>.Instance.PlaySE(System.String.Format("se{0:D2}_{1}",se_num,se_tone),1f,SE.BATTLE);
        }
    }
}
