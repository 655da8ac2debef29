/*
 * Shows the end-of-stage result panel and handles its share and replay-movie buttons. SetResult
 * fills either the success view (key counts) or the failure view (leftover trash and dust tiles),
 * records the outcome in UserData, and stores the key gain that Show later animates, so SetResult
 * has to run before Show. Update drives a repeating shine animation once a success result is set.
 * OnClick routes taps by button name; the share buttons block input through the active layer and
 * buttonLock until the SNS callback returns, may grant a once-per-day key bonus, then restore the
 * layer and button states.
 */
using System;
using UnityEngine;
using SolsaVex;
using Data;
using Garvevik;
using BrateNor;

namespace UI
{
    public class UIResultDialog : UIBaseBehaviour
    {
        [SerializeField]
        private GameObject failedObject;
        [SerializeField]
        private GameObject successObject;
        [SerializeField]
        private GameObject restTrashObject;
        [SerializeField]
        private UILabel dustTileLabel;
        [SerializeField]
        private UISpriteAnimation lusterAnimation;
        [SerializeField]
        private UIButton movieButton;
        [SerializeField]
        private UIButton twitterButton;
        [SerializeField]
        private UIButton facebookButton;
        [SerializeField]
        private GameObject totalKey;
        [SerializeField]
        private GameObject keyStart;
        [SerializeField]
        private GameObject keyEnd;
        [SerializeField]
        private OkDialog okDialog;
        [SerializeField]
        private SNSResultDialog snsResultDialog;
        /// <summary>
        /// Drives Update: 0 leaves the panel idle, 1 (set by a success result) runs the shine
        /// timer, and 2 also does nothing.
        /// </summary>
        private int step = 0;
        /// <summary>
        /// Seconds left before the next shine animation plays while step is 1.
        /// </summary>
        private float time = 0;
        /// <summary>
        /// Set once a Facebook share succeeds; Show, SNSButtonEnable and the tweet callbacks read
        /// it to keep the Facebook button disabled for the rest of this dialog's life.
        /// </summary>
        private bool facebookSended = false;
        /// <summary>
        /// Keys gained this stage, stored by SetResult on success and read by Show to decide
        /// whether to run the key transfer animation and how many keys it moves.
        /// </summary>
        private int addKey = 0;

        [SerializeField]
        private UILabel keyStartLabel;

        [SerializeField]
        private UILabel keyEndLabel;

        [SerializeField]
        private UILabel keyXLabel;

        [SerializeField]
        private Game.Scene.GameScene entity;


        // HACK: 高速でタップするとエラー出るケースあり
        bool buttonLock = false;

        void Start()
        {
        }

        public override void Show(bool disp)
        {
            base.Show(disp);
            // Clears any Android back-key action while the result is up; the Facebook share
            // callbacks later install their own.
            SingletonMonoBehaviour<GarvevikSystem>.Instance.SetAndroidBackKeyAction(null);
            buttonLock = false;
            // The movie button stays disabled whenever Kamcord reports it is not enabled, and the
            // Facebook button after a successful Facebook share, whatever state the buttons had
            // before.
            if (Kamcord.IsEnabled() == false)
            {
                movieButton.isEnabled = false;
            }
            if (facebookSended == true)
            {
                facebookButton.isEnabled = false;
            }
            if (successObject.activeSelf == true)
            {
                // With no keys gained the transfer animation is skipped and the start label keeps
                // showing 0.
                if (0 < addKey)
                {
                    // Animates addKey keys from the start icon to the end icon; the two callbacks
                    // move the labels one step at a time, the first lowering the start count and
                    // the second raising the total.
                    KeyMoveGenerater.Instance.Create(keyStart.transform.localPosition, keyEnd.transform.localPosition, addKey, 100f, 0.1f, 0.8f, 0.7f, delegate()
                    {
                        int key_st = int.Parse(keyStartLabel.text);
                        keyStartLabel.text = (key_st - 1).ToString();
                        SoundWrapper.Instance.PlaySE("getkey", 1f);
                    }, delegate()
                    {
                        // The total is capped at 999, so 998 becomes 999 and 999 stays 999.
                        int key_ed = Mathf.Min(999, int.Parse(keyEndLabel.text) + 1);
                        keyEndLabel.text = key_ed.ToString();
                        SoundWrapper.Instance.PlaySE("countupkey", 1f);
                    });
                }
            }
        }

        /// <summary>
        /// Turns the share and movie buttons on or off together, but the movie button follows sw
        /// only when Kamcord is enabled, and the Facebook button is forced off once a Facebook
        /// share has succeeded.
        /// </summary>
        public void SNSButtonEnable(bool sw)
        {
            twitterButton.isEnabled = sw;
            facebookButton.isEnabled = sw;

            if (Kamcord.IsEnabled() == true)
            {
                movieButton.isEnabled = sw;
            }
            else
            {
                movieButton.isEnabled = false;
            }

            if (facebookSended == true)
            {
                facebookButton.isEnabled = false;
            }
        }

        /// <summary>
        /// On success shows the gained and total key counts; on failure shows the dust tile count
        /// and up to three leftover trash kinds. rest_trash_counts, when not null, needs at least
        /// four entries: index 0 is never read and indexes 1 to 3 map to sprites Trash1 to Trash3.
        /// </summary>
        public void SetResult(bool success, int key_count, int add_key, int dust_tile_count, int[] rest_trash_counts)
        {
            failedObject.SetActive(!success);
            successObject.SetActive(success);
            // Stored so OnClick can pick the cleared or failed share text later without this
            // call's arguments.
            UserData.Instance.SetInt(UserData.Parameter.current_result, (success == true) ? 1 : 0);

            if (success == false)
            {
                // A failed stage shows no key total, so both key displays are hidden.
                totalKey.SetActive(false);
                keyEnd.SetActive(false);
                dustTileLabel.text = dust_tile_count.ToString();

                // j is the next free slot among the children Trash0 to Trash2; a trash kind with a
                // zero count takes no slot.
                int j = 0;
                for (int i = 1; i < 4; i++)
                {
                    if (rest_trash_counts != null)
                    {
                        if (0 < rest_trash_counts[i])
                        {
                            // Example: counts of 0, 5 and 2 at indexes 1 to 3 fill Trash0 with
                            // sprite Trash2 and label 5, then Trash1 with sprite Trash3 and label
                            // 2, leaving j at 2.
                            Transform trashTransform = restTrashObject.transform.FindChild("Trash" + j.ToString());
                            trashTransform.gameObject.SetActive(true);
                            UISprite spr = trashTransform.GetComponent<UISprite>();
                            spr.spriteName = "Trash" + i.ToString();
                            Transform trashNumTransform = spr.transform.FindChild("Label");
                            trashNumTransform.GetComponent<UILabel>().text = rest_trash_counts[i].ToString();
                            j++;
                        }
                    }
                }
                // Hides the slots left unused, Trash2 in the example; with a null array j stays 0
                // and all three are hidden.
                for (int i = j; i < 3; i++)
                {
                    Transform trashTransform = restTrashObject.transform.FindChild("Trash" + i.ToString());
                    trashTransform.gameObject.SetActive(false);
                }
                // NoneLabel shows only when no trash kind took a slot.
                Transform trashNoneLblTransform = restTrashObject.transform.FindChild("NoneLabel");
                if (j == 0)
                {
                    trashNoneLblTransform.gameObject.SetActive(true);
                }
                else
                {
                    trashNoneLblTransform.gameObject.SetActive(false);
                }
            }
            else
            {
                // ミッション報酬のぶんを足し算したキー数が表示されちゃうので修正
                keyEndLabel.text = key_count.ToString();

                // The start label begins at the gained amount and counts down to 0 as Show's
                // animation moves the keys onto the total.
                keyStartLabel.text = add_key.ToString();
                addKey = add_key;
                // Greys out the start icon and its labels when nothing was gained.
                if (add_key == 0)
                {
                    keyStart.transform.GetComponent<UISprite>().color = Color.gray;
                    keyStartLabel.color = Color.gray;
                    keyXLabel.color = Color.gray;
                }

                // The shine stays paused for 0.8 seconds in Update before its first play.
                lusterAnimation.Pause();
                step = 1;
                time = 0.8f;
            }
        }

        void Update()
        {
            switch (step)
            {
                case 0:
                    break;
                case 1:
                    time -= Time.deltaTime;
                    if (time <= 0)
                    {
                        // After each play the next one is scheduled by FRand with bounds 3.0 and
                        // 6.0, so the shine repeats at irregular intervals while step stays 1.
                        time = SolsaVex.Math.FRand(3.0f, 6.0f, 1000);
                        lusterAnimation.Play();
                    }
                    break;
                case 2:
                    /// 何もしない
                    break;
            }
        }

        /// <summary>
        /// Ignores taps unless every layer is active and no share or movie call is pending;
        /// otherwise dispatches on the tapped button's name.
        /// </summary>
        public void OnClick()
        {
            if (ActiveLayerManager.Instance.active != GameDefine.ActiveAll)
            {
                return;
            }

            // HACK: 高速でタップするとエラー出るケースあり
            if (buttonLock == true)
            {
                return;
            }

            // UIButton.current is the button whose click is being dispatched, so this one handler
            // serves all three buttons.
            switch (UIButton.current.name)
            {
                case "ResultMovieButton":
                    SoundWrapper.Instance.PlaySE("se01_2", 1f);
                    if (Kamcord.IsEnabled() == true)
                    {
                        /// ロック時間
                        const float LOCK_TIME = 0.2f;
                        // Blocks further taps for 0.2 seconds, after which the lock is released
                        // and the Kamcord view opens.
                        buttonLock = true;
                        Kamcord.SetVideoTitle("ルームスイーパ");
                        DelayAction(LOCK_TIME, () =>
                        {
                            buttonLock = false;
                            Kamcord.ShowView();
                        });
                    }
                    break;
                case "ResultTweetButton":
                    SoundWrapper.Instance.PlaySE("se01_2", 1f);
                    // Moving the active layer off ActiveAll makes the first check in this method
                    // reject taps until a callback restores it.
                    ActiveLayerManager.Instance.active = GameDefine.ActiveSNSDialog;
                    int stageID = UserData.Instance.GetInt(UserData.Parameter.current_stage_index);
                    bool success = (UserData.Instance.GetInt(UserData.Parameter.current_result) == 0) ? false : true;
                    string stageText = "" + stageID;
                    // Stage ids past AllStageNum are shown as letters: AllStageNum + 1 gives A and
                    // AllStageNum + 3 gives C; the table holds 16 letters.
                    if (GameDefine.AllStageNum < stageID)
                    {
                        var t = new String[] { "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O", "P" };
                        stageText = t[stageID - GameDefine.AllStageNum - 1];
                    }
                    // The stage name from game data fills the second slot of the share text.
                    var ep = GameData.Instance.GetStageParam(StageParam.Key.Id, stageID);
                    string text = success ? "ステージ{0}「{1}」クリア!" : "ステージ{0}「{1}」失敗!";
                    text = String.Format(text, stageText, ep.Name);
                    string tags = "ルームスイーパ,jalsarel";
                    // Held until the share callback runs, so repeated taps cannot start a second
                    // share.
                    buttonLock = true;
                    SNSManager.Instance.TweetShare(text, "https://www.roomsweeper-game.example/product/roomsweeper/", tags, "screenshot", (SNSManager.Result result) =>
                    {
                        buttonLock = false;
                        // Set before the outcome is checked; any result other than Success then
                        // returns the layer to ActiveAll.
                        ActiveLayerManager.Instance.active = GameDefine.ActiveSNSResultDialog;
                        if (result == SNSManager.Result.Success)
                        {
                            // Day strings in yyyyMMdd form sort in calendar order, so CompareTo is
                            // positive only when today comes after the stored bonus day.
                            string now_day = DateTime.Now.ToString("yyyyMMdd");
                            if (0 < now_day.CompareTo(UserData.Instance.GetString(UserData.Parameter.sns_incentive_time)))
                            {
                                int key_count = UserData.Instance.GetInt(UserData.Parameter.key_count);
                                // Shows the key total, hidden by a failed result, with the count
                                // before the bonus.
                                totalKey.SetActive(true);
                                keyEnd.SetActive(true);
                                keyEndLabel.text = key_count.ToString();
                                int def_add_key = GameDefine.SNSIncentiveNum;
                                // Adds GameDefine.SNSIncentiveNum keys capped at 999, then records
                                // today so another share on the same day takes the else branch.
                                int add_key = Mathf.Min(999, key_count + def_add_key);
                                UserData.Instance.SetInt(UserData.Parameter.key_count, add_key);
                                UserData.Instance.SetString(UserData.Parameter.sns_incentive_time, now_day);
                                // Closing the bonus dialog returns every layer to active,
                                // reapplies the movie and Facebook button rules and re-enables the
                                // scene's buttons.
                                snsResultDialog.Show((int selected) =>
                                {
                                    ActiveLayerManager.Instance.active = GameDefine.ActiveAll;
                                    if (Kamcord.IsEnabled() == false)
                                    {
                                        movieButton.isEnabled = false;
                                    }
                                    if (facebookSended == true)
                                    {
                                        facebookButton.isEnabled = false;
                                    }

                                    //バックキーボタン（ハードキー)の有効処理
                                    entity.SetButtons(true, false, ToggleButton.State.Disable, ToggleButton.State.Disable, false);
                                });
                            }
                            else
                            {
                                // Already rewarded today: only a confirmation is shown, with the
                                // same close handling.
                                okDialog.SetMessage("投稿が完了しました\n(シェアボーナスは1日1回)");
                                okDialog.Show((int selected) =>
                                {
                                    ActiveLayerManager.Instance.active = GameDefine.ActiveAll;
                                    if (Kamcord.IsEnabled() == false)
                                    {
                                        movieButton.isEnabled = false;
                                    }
                                    if (facebookSended == true)
                                    {
                                        facebookButton.isEnabled = false;
                                    }

                                    //バックキーボタン（ハードキー)の有効処理
                                    entity.SetButtons(true, false, ToggleButton.State.Disable, ToggleButton.State.Disable, false);
                                });
                            }
                        }
                        else
                        {
                            // Any result other than Success restores the same state as closing a
                            // dialog, with no bonus.
                            ActiveLayerManager.Instance.active = GameDefine.ActiveAll;
                            if (Kamcord.IsEnabled() == false)
                            {
                                movieButton.isEnabled = false;
                            }
                            if (facebookSended == true)
                            {
                                facebookButton.isEnabled = false;
                            }

                            //バックキーボタン（ハードキー)の有効処理
                            entity.SetButtons(true, false, ToggleButton.State.Disable, ToggleButton.State.Disable, false);
                        }
                    });
                    break;
                // Same flow as the tweet button, but a successful share also sets facebookSended
                // and disables the Facebook button, and the Android back key is rewired along the
                // way.
                case "ResultFacebookButton":
                    SoundWrapper.Instance.PlaySE("se01_2", 1f);
                    ActiveLayerManager.Instance.active = GameDefine.ActiveFacebookTextDialog;
                    int stageID2 = UserData.Instance.GetInt(UserData.Parameter.current_stage_index);
                    bool success2 = (UserData.Instance.GetInt(UserData.Parameter.current_result) == 0) ? false : true;
                    string stageText2 = "" + stageID2;
                    if (GameDefine.AllStageNum < stageID2)
                    {
                        var t = new String[] { "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O", "P" };
                        stageText2 = t[stageID2 - GameDefine.AllStageNum - 1];
                    }
                    var ep2 = GameData.Instance.GetStageParam(StageParam.Key.Id, stageID2);
                    string text2 = success2 ? "ステージ{0}「{1}」クリア!" : "ステージ{0}「{1}」失敗!";
                    text2 = String.Format(text2, stageText2, ep2.Name);
                    buttonLock = true;
                    SNSManager.Instance.FacebookShare(text2, "https://www.roomsweeper-game.example/product/roomsweeper/", "screenshot", (SNSManager.Result result) =>
                    {
                        buttonLock = false;
                        // Unlike the tweet case, the SNS result layer is set only on success.
                        if (result == SNSManager.Result.Success)
                        {
                            ActiveLayerManager.Instance.active = GameDefine.ActiveSNSResultDialog;
                            if (Kamcord.IsEnabled() == false)
                            {
                                movieButton.isEnabled = false;
                            }
                            facebookSended = true;

                            string now_day = DateTime.Now.ToString("yyyyMMdd");
                            if (0 < now_day.CompareTo(UserData.Instance.GetString(UserData.Parameter.sns_incentive_time)))
                            {
                                int key_count = UserData.Instance.GetInt(UserData.Parameter.key_count);
                                totalKey.SetActive(true);
                                keyEnd.SetActive(true);
                                keyEndLabel.text = key_count.ToString();
                                int def_add_key = GameDefine.SNSIncentiveNum;
                                int add_key = Mathf.Min(999, key_count + def_add_key);
                                UserData.Instance.SetInt(UserData.Parameter.key_count, add_key);
                                UserData.Instance.SetString(UserData.Parameter.sns_incentive_time, now_day);


                                // While the bonus dialog is open the back key just closes it; the
                                // close callback then replaces that action with one that plays a
                                // sound and leaves for StageSelectScene.
                                SingletonMonoBehaviour<GarvevikSystem>.Instance.SetAndroidBackKeyAction(new AndroidBackKeyEvent.AndroidBackKeyCallback(() =>
                                {
                                    snsResultDialog.Hide();
                                }));

                                snsResultDialog.Show((int selected) =>
                                {
                                    ActiveLayerManager.Instance.active = GameDefine.ActiveAll;
                                    if (Kamcord.IsEnabled() == false)
                                    {
                                        movieButton.isEnabled = false;
                                    }
                                    //バックキーボタン（ハードキー)の有効処理
                                    //ボタンを半透明化し、無効に
                                    entity.SetButtons(true, false, ToggleButton.State.Disable, ToggleButton.State.Disable, false);
                                    //ボタンIDに伴い、無効化
                                    facebookButton.isEnabled = false;


                                    //この封印ステージは終了する処理を走らせる
                                    SingletonMonoBehaviour<GarvevikSystem>.Instance.SetAndroidBackKeyAction(new AndroidBackKeyEvent.AndroidBackKeyCallback(() =>
                                    {
                                        SoundWrapper.Instance.PlaySE("se02_2", 1f);
                                        entity.ExitScene("StageSelectScene");
                                    }));
                                });
                            }

                            else
                            {
                                //キー数提示演出が存在しない場合は、ダイアログ表示されたときにバックボタン操作を可能にする
                                SingletonMonoBehaviour<GarvevikSystem>.Instance.SetAndroidBackKeyAction(new AndroidBackKeyEvent.AndroidBackKeyCallback(() =>
                                {
                                    okDialog.Hide();
                                }));

                                // Without the bonus, the back key closes this confirmation, and
                                // after closing it is set to leave for StageSelectScene as in the
                                // bonus branch.
                                okDialog.SetMessage("投稿が完了しました\n(シェアボーナスは1日1回)");
                                okDialog.Show((int selected) =>
                                {
                                    ActiveLayerManager.Instance.active = GameDefine.ActiveAll;
                                    if (Kamcord.IsEnabled() == false)
                                    {
                                        movieButton.isEnabled = false;
                                    }

                                    //バックキーボタン（ハードキー)の有効処理
                                    //ボタンを半透明化し、無効に
                                    entity.SetButtons(true, false, ToggleButton.State.Disable, ToggleButton.State.Disable, false);
                                    //ボタンIDに伴い、無効化
                                    facebookButton.isEnabled = false;


                                    //この封印ステージは終了する処理を走らせる
                                    SingletonMonoBehaviour<GarvevikSystem>.Instance.SetAndroidBackKeyAction(new AndroidBackKeyEvent.AndroidBackKeyCallback(() =>
                                    {
                                        SoundWrapper.Instance.PlaySE("se02_2", 1f);
                                        entity.ExitScene("StageSelectScene");
                                    }));

                                });
                            }

                        }
                        else
                        {
                            // On any other result the layer and buttons are restored and the back
                            // key is set at once to leave for StageSelectScene.
                            ActiveLayerManager.Instance.active = GameDefine.ActiveAll;
                            if (Kamcord.IsEnabled() == false)
                            {
                                movieButton.isEnabled = false;
                            }


                            //バックキーボタン（ハードキー)の有効処理
                            //ボタンを半透明化し、無効に
                            entity.SetButtons(true, false, ToggleButton.State.Disable, ToggleButton.State.Disable, false);


                            //この封印ステージは終了する処理を走らせる
                            SingletonMonoBehaviour<GarvevikSystem>.Instance.SetAndroidBackKeyAction(new AndroidBackKeyEvent.AndroidBackKeyCallback(() =>
                            {
                                SoundWrapper.Instance.PlaySE("se02_2", 1f);
                                entity.ExitScene("StageSelectScene");
                            }));
                        }
                    });
                    break;
            }
        }
    }
}
