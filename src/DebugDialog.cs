/*
 * Runs the debug dialog's buttons, chosen by the clicked NGUI button's name. The buttons toggle
 * on-screen logging, wipe user data and quit, mark every area open and every stage cleared, add
 * keys, blank the stored SNS incentive time, or hide the dialog.
 */
using UnityEngine;
using SolsaVex;

public class DebugDialog : SystemBehaviour
{
    public void OnClick(){
        switch(UIButton.current.name){
            case "LogDisp":
                Garvevik.Debug.SetDebugLogOnScreen(!Garvevik.Debug.GetDebugLogOnScreen());
                Garvevik.Debug.SetLogOnScreenMaxCapacity(40);
                Garvevik.Debug.SetLogOnScreenFontAlpha(0.7f);
                break;
            case "ResetUserData":
                Data.UserData.Instance.AllClear();
                Application.Quit();
                break;
            case "StageAllOpen":
                // Opens areas 0–7 in the loop and area 8 on its own, then marks stages 1–80 as
                // cleared.
                for (int i = 0; i < (8); ++i)
                {
                    Data.UserData.Instance.SetInt("area_open" + i, 1);
                }
                Data.UserData.Instance.SetInt("area_open" + 8, 1);
                
                for(int i = 1; i <= (10 * 8); ++i){
                    Data.UserData.Instance.SetInt("stage_clear" + i, 1);
                }
                
                Garvevik.Native.ShowDialog("StageOpen", "ステージを全てクリア済みにしました");

                break;
            case "AddKey":
                int now_key_count = Data.UserData.Instance.GetInt ("key_count", 0);
                // Adds ten keys, counting from 0 when none are stored.
                now_key_count += 10;
                Data.UserData.Instance.SetInt ("key_count", now_key_count);
                break;
            case "DayClear":
                Data.UserData.Instance.SetString("sns_incentive_time", string.Empty);
                Garvevik.Native.ShowDialog("StageOpen", "クリアしました");
                break;
            case "DebugClose":
                gameObject.SetActive(false);
                break;
        }
    }
}
