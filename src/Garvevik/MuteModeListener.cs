/*
 * Tracks the Android ringer mode and headset connection through a Java bridge class and passes
 * each change to registered callbacks. Start calls Init, which gives the bridge this singleton's
 * GameObject name and the names of the two notification methods. Each change then arrives as a
 * string, which OnRingerModeChanged or OnHeadsetModeChanged parse to an enum and hand to their own
 * set of callbacks. CheckSilentMode and CheckHeadsetMode are static queries that answer at once.
 * Each repeats the same bridge Init before asking for the current value, so both need the
 * singleton Instance to exist.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Garvevik
{
    /// <summary>
    /// Singletonクラス： サイレントモード取得
    /// </summary>
    //-------------------------------------class MuteModeListener start-------------------------------------//
    public class MuteModeListener : SingletonMonoBehaviour<MuteModeListener>
    {
        /// <summary>
        /// These are sets, so registering the same delegate twice keeps one entry, and that
        /// delegate is called once per notification.
        /// </summary>
        private HashSet<Action<MuteModeListener.SoundMode>> onRingerModeChangedCallbacks = new HashSet<Action<MuteModeListener.SoundMode>>();
        private HashSet<Action<MuteModeListener.HeadsetMode>> onHeadsetModeChangedCallbacks = new HashSet<Action<MuteModeListener.HeadsetMode>>();

        /// <summary>
        /// The values match the integers the bridge sends or returns, and the handlers' int casts
        /// rely on this numbering.
        /// </summary>
        public enum SoundMode : int
        {
            ERROR = -1, // 初期化前かエラー発生
            SILENT = 0, // サイレント
            VIBRATE = 1, // バイブ
            NORMAL = 2 // マナーモードではない（通常状態）
        }

        /// <summary>
        /// IN is 0 and OUT is 1, read straight from the bridge's integer.
        /// </summary>
        public enum HeadsetMode : int
        {
            IN = 0,     //ヘッドフォン or Bluetoothヘッドフォン／有線イヤフォン接続
            OUT = 1     //ヘッドフォン未接続
        }

        void Start()
        {
            Init();
        }

        private void Init()
        {
            // イベントをOnRingerModeChanged(string currentRingerMode)で受け取る
            string gameObjectName = SingletonMonoBehaviour<MuteModeListener>.Instance.gameObject.name; // ※ オブジェクト名を間違えると実行したときにエラーなるので注意
            // nameof keeps these strings in step with the handler method names if those methods
            // are renamed.
            const string ringerModeFunctionName = nameof(MuteModeListener.OnRingerModeChanged);
            const string headSetFunctionName = nameof(MuteModeListener.OnHeadsetModeChanged);

            AndroidJavaClass bridge = new AndroidJavaClass("jp.co.dortedor.chogeplugin.Bridge");
            // 引数：監視対象の「GameObjectの名前」、通知を受け取るメソッド名
            bridge.CallStatic("Init", gameObjectName, ringerModeFunctionName, headSetFunctionName);
            // Here the activity is fetched only for the log lines below.
            AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity");
            Debug.Log(bridge.ToString());
            Debug.Log(activity.ToString());
        }

        /// <summary>
        /// Null callbacks are ignored, so this path never adds a null to the set.
        /// </summary>
        public void registerRingerModeChangeListener(Action<MuteModeListener.SoundMode> callback)
        {
            if (callback != null)
            {
                onRingerModeChangedCallbacks.Add(callback);
            }
        }

        /// <summary>
        /// Removing a callback that was never registered does nothing.
        /// </summary>
        public void unregisterRingerModeChangeListener(Action<MuteModeListener.SoundMode> callback)
        {
            onRingerModeChangedCallbacks.Remove(callback);
        }

        /**
         * 「Plugin Description」で定義したメソッド、個人名前空間呼ばれる
         * 呼ばれる：マナーモードが変更が通知されたとき
         * currentRingerMode（現在のマナーモード） = 呼ばれたメソッドの引数。これを元に処理を切り分け
         */
        public void OnRingerModeChanged(string currentRingerMode)
        {
            // Convert.ToInt32 throws on a non-numeric string. The enum cast accepts any integer,
            // even one that names no member. For example, "0" gives SILENT and "2" gives NORMAL.
            int currentMannerIntMode = Convert.ToInt32(currentRingerMode);
            MuteModeListener.SoundMode mannerMode = (MuteModeListener.SoundMode)currentMannerIntMode;

            // Calls run in set order over a copy, so a callback may register or unregister during
            // this loop; the change counts from the next notification.
            foreach (Action<MuteModeListener.SoundMode> callback in new List<Action<MuteModeListener.SoundMode>>(onRingerModeChangedCallbacks))
            {
                // This null guard can only catch a null that was added by some other route, since
                // the register method already skips null.
                if (callback == null)
                {
                    continue;
                }
                else
                {
                    callback(mannerMode);
                }
            }
        }

        //--------------------------------------------
        // サイレントかどうかを取得
        //--------------------------------------------
        public static bool CheckSilentMode()
        {
            // Both locals are replaced by the bridge results below before they are read.
            bool isSilentMode = false;
            int ringerModeInt = 0;
            string gameObjectName = SingletonMonoBehaviour<MuteModeListener>.Instance.gameObject.name;
            const string ringerModeFunctionName = nameof(MuteModeListener.OnRingerModeChanged);
            const string headSetFunctionName = nameof(MuteModeListener.OnHeadsetModeChanged);

            using AndroidJavaClass bridge = new AndroidJavaClass("jp.co.dortedor.chogeplugin.Bridge");
            // Init runs again before every query, with the same three arguments used in Init().
            bridge.CallStatic("Init", gameObjectName, ringerModeFunctionName, headSetFunctionName);
            using AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            using AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity");

            // The current activity is passed to GetRingerMode. The using declarations release the
            // Java handles when the method returns.
            ringerModeInt = bridge.CallStatic<int>("GetRingerMode", activity);
            // Ringer value 0 (SILENT) or 1 (VIBRATE) counts as silent. 2 (NORMAL) or any other
            // value does not, so VIBRATE returns true.
            isSilentMode = (ringerModeInt == (int)MuteModeListener.SoundMode.SILENT
                                || ringerModeInt == (int)MuteModeListener.SoundMode.VIBRATE);

            return isSilentMode;
        }


        //--------------------------------------------
        public void registerHeadsetModeChangeListener(Action<MuteModeListener.HeadsetMode> callback)
        {
            // Null is skipped here, the same as in registerRingerModeChangeListener.
            if (callback != null)
            {
                onHeadsetModeChangedCallbacks.Add(callback);
            }
        }

        public void unregisterHeadsetModeChangeListener(Action<MuteModeListener.HeadsetMode> callback)
        {
            onHeadsetModeChangedCallbacks.Remove(callback);
        }

        /**
         * 「Plugin Description」で定義したメソッド、個人名前空間呼ばれる
         * 呼ばれる：ヘッドフォンの接続状態の変更が通知されたとき
         * mode（現在の接続状態） = 呼ばれたメソッドの引数。これを元に処理を切り分け
         */
        public void OnHeadsetModeChanged(string mode)
        {
            // The string is parsed the same way as the ringer string. "0" gives IN and "1" gives
            // OUT.
            int currentModeInt = System.Convert.ToInt32(mode);
            MuteModeListener.HeadsetMode headsetMode = (MuteModeListener.HeadsetMode)currentModeInt;

            // Callbacks run on a copy of the set, so a callback may change the registrations
            // without breaking the loop.
            foreach (Action<MuteModeListener.HeadsetMode> callback in new List<Action<MuteModeListener.HeadsetMode>>(onHeadsetModeChangedCallbacks))
            {
                if (callback == null)
                {
                    continue;
                }
                else
                {
                    callback(headsetMode);
                }
            }
        }

        public static MuteModeListener.HeadsetMode CheckHeadsetMode()
        {
            // IN is always replaced by the bridge result before this method returns.
            MuteModeListener.HeadsetMode headset = MuteModeListener.HeadsetMode.IN;
            string gameObjectName = SingletonMonoBehaviour<MuteModeListener>.Instance.gameObject.name;
            const string ringerModeFunctionName = nameof(MuteModeListener.OnRingerModeChanged);
            const string headSetFunctionName = nameof(MuteModeListener.OnHeadsetModeChanged);

            using AndroidJavaClass bridge = new AndroidJavaClass("jp.co.dortedor.chogeplugin.Bridge");
            bridge.CallStatic("Init", gameObjectName, ringerModeFunctionName, headSetFunctionName);
            using AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            using AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity");
            // SoundManager treats any result other than IN as no headset.
            headset = (MuteModeListener.HeadsetMode)bridge.CallStatic<int>("GetHeadsetMode", activity);

            return headset;
        }
    }
    //-------------------------------------class MuteModeListener end-------------------------------------//
}
