/*
 * Plays looping music on one AudioSource per loaded track and short effects on a fixed pool of
 * AudioSources. Both are muted when the device is silent and no headset is in. Init must run
 * first: it sizes the effect arrays, adds the pooled sources and applies the mute state. It also
 * subscribes to MuteModeListener, so ringer or headset changes re-run SetVolumeMute. FadeBGM only
 * records a direction and target, and Update moves each track's volume toward that target every
 * frame. SoundVolume holds the levels and on/off switches that the play and toggle methods
 * consult.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Garvevik
{
    [System.Serializable]
    public class SoundVolume
    {
        /// <summary>
        /// Mute is written by SoundManager.SetVolumeMute from the device state. IsBGMOn and IsSEOn
        /// are user switches flipped by TurnBGMOnOff and TurnSEOnOff.
        /// </summary>
        public bool Mute;
        public float BGM = 1.0f;
        public float SE = 1.0f;

        /// <summary>
        /// These are private and unmarked, so Unity's serializer skips them.
        /// </summary>
        private bool isBGMOn;
        private bool isSEOn;

        public SoundVolume()
        {
            BGM = 1.0f;
            SE = 1.0f;
            Mute = false;
            isBGMOn = true;
            isSEOn = true;
        }
        public bool IsBGMOn
        {
            get { return isBGMOn; }
            set { isBGMOn = value; }
        }

        public bool IsSEOn
        {
            get { return isSEOn; }
            set { isSEOn = value; }
        }
    }

    public class SoundManager : SingletonMonoBehaviour<SoundManager>
    {
        public SoundVolume volume;

        /// <summary>
        /// This is the pool of effect channels, and PlaySE takes the first one that is not playing.
        /// </summary>
        private AudioSource[] SEsources;
        /// <summary>
        /// Clips are stored by effect index, and the array is sized SE_MAX. Effect indices and the
        /// channel count therefore share one limit.
        /// </summary>
        AudioClip[] SE;
        private int SE_MAX = 8;
        private int[] SeFadeFlag;
        private float[] SEFadeVol;
        /// <summary>
        /// BGM_MAX only triggers a warning in LoadBGM, so more tracks can still be loaded.
        /// </summary>
        private int BGM_MAX = 4;

        /// <summary>
        /// Idol means no fade is running, and Update sets a track back to Idol once its target is
        /// reached.
        /// </summary>
        public enum BgmFade : int
        {
            Idol = 0,
            Out = 1,
            In = 2,
        }

        private class BGMInfo
        {
            public AudioSource BGMsource;

            /// <summary>
            /// Holds a BgmFade value stored as an int.
            /// </summary>
            public int BGMFadeFlag;
            /// <summary>
            /// This is the target volume of the current fade, not a per-frame step.
            /// </summary>
            public float BGMFadeVol;

            public AudioClip BGM;

            public BGMInfo(AudioSource audioSource, int fadeFlag, float fadeVol, AudioClip bgm = null)
            {
                this.BGMsource = audioSource;
                this.BGMFadeFlag = fadeFlag;
                this.BGMFadeVol = fadeVol;
                this.BGM = bgm;
            }
        };

        /// <summary>
        /// Keys are indices chosen by the caller and need not be contiguous.
        /// </summary>
        Dictionary<int, BGMInfo> BGMInfoDict = new Dictionary<int, BGMInfo>();

        /// <summary>
        /// These are volume steps per frame, not seconds. Fading from 1.0 to 0
        /// takes 50 frames, so the fade length depends on the frame rate.
        /// </summary>
        float fadeInStep = 0.02f;
        float fadeOutStep = 0.02f;
        /// <summary>
        /// -1 means no track is marked as playing. PlayBGM compares against this value to avoid
        /// restarting the same index.
        /// </summary>
        public int BGMIndexInPlaying = -1;

        /// <summary>
        /// 最初に呼ばないとエラー（公式テンプレートを使わないから）
        /// </summary>
        /// <param name="SESoundChannelMax">Se se max.</param>
        /// <param name="BGMSoundChannelMax">Bgm se max.</param>
        public void Init(int SESoundChannelMax, int BGMSoundChannelMax)
        {
            // Non-positive counts return before any state changes, leaving the arrays null. After
            // that, SetVolumeMute, PlaySE and StopSE would throw NullReferenceException.
            if (SESoundChannelMax <= 0 || BGMSoundChannelMax <= 0)
            {
                Debug.LogError("SoundManager Init Error.");
                return;
            }

            SE_MAX = SESoundChannelMax;
            BGM_MAX = BGMSoundChannelMax;

            // This replaces whatever SoundVolume the serialized field held, including values set
            // in the Inspector.
            volume = new SoundVolume(); // Turn BGM and SE on by default.
            SEsources = new AudioSource[SE_MAX];
            SE = new AudioClip[SE_MAX];
            SeFadeFlag = new int[SE_MAX];
            SEFadeVol = new float[SE_MAX];
            for (int i = 0; i < SEsources.Length; i++)
            {
                // The pooled sources are added to this same GameObject, alongside the music
                // sources that LoadBGM adds.
                SEsources[i] = gameObject.AddComponent<AudioSource>();
            }

            // Applies the current device state before any sound plays, which needs the
            // MuteModeListener singleton.
            SetVolumeMute();

            //サイレントでON／OFFされたメソッドに登録
            MuteModeListener.Instance.registerRingerModeChangeListener(OnMannerChanged);
            MuteModeListener.Instance.registerHeadsetModeChangeListener(OnHeadsetChanged);
        }

        //サイレント、ヘッドフォン状態に応じてボリューム設定
        public void SetVolumeMute()
        {
            // Mute only when the device is silent and no headset is in. Silent with a headset
            // plays through the headset, and a device that is not silent always plays.
            bool isMute = false;

            //サイレントである
            if (MuteModeListener.CheckSilentMode())
            {
                //ヘッドフォンである
                if (MuteModeListener.CheckHeadsetMode() == MuteModeListener.HeadsetMode.IN)
                {
                    isMute = false;
                }
                //ヘッドフォンではない
                else
                {
                    isMute = true;
                }
            }
            //サイレントではない
            else
            {
                isMute = false;
            }

            // Set first because Update reads volume.Mute to decide whether fades advance.
            volume.Mute = isMute;

            // This sets AudioSource.mute rather than volume, so the levels and the BGM on/off
            // volumes survive unmuting.
            foreach (KeyValuePair<int, BGMInfo> pair in BGMInfoDict)
            {
                BGMInfo bgmInfo = pair.Value;
                bgmInfo.BGMsource.mute = volume.Mute;
            }

            foreach (AudioSource se in SEsources)
            {
                se.mute = volume.Mute;
            }

        }

        //サイレント／取り消しされたとき
        public void OnMannerChanged(MuteModeListener.SoundMode mode)
        {
            //サイレント判定
            SetVolumeMute();
        }


        //ヘッドフォン接続／切断したとき
        public void OnHeadsetChanged(MuteModeListener.HeadsetMode mode)
        {
            //サイレント判定
            SetVolumeMute();
        }


        //NOTE: フレーム単位でBGMのフェード処理
        public void Update()
        {
            // While muted, no fade advances. A fade resumes from its current volume once the
            // device is unmuted.
            if (!volume.Mute)
            {
                foreach (KeyValuePair<int, BGMInfo> pair in BGMInfoDict)
                {
                    BGMInfo bgmInfo = pair.Value;

                    switch (bgmInfo.BGMFadeFlag)
                    {
                        case (int)BgmFade.Idol:
                            break;

                        case (int)BgmFade.Out:
                            // Example: starting at 1.0 with a target of 0.3 and a step of 0.02,
                            // the volume passes 0.3 after about 35 frames. It then snaps to the
                            // target and goes idle.
                            bgmInfo.BGMsource.volume -= this.fadeOutStep;
                            if (bgmInfo.BGMsource.volume <= bgmInfo.BGMFadeVol)
                            {
                                bgmInfo.BGMsource.volume = bgmInfo.BGMFadeVol;
                                bgmInfo.BGMFadeFlag = (int)BgmFade.Idol;
                            }
                            break;

                        case (int)BgmFade.In:
                            // Fading in starts from the source's current volume, which is 0 after
                            // StopBGM or after PlayBGM with BGM switched off.
                            bgmInfo.BGMsource.volume += this.fadeInStep;
                            if (bgmInfo.BGMsource.volume >= bgmInfo.BGMFadeVol)
                            {
                                bgmInfo.BGMsource.volume = bgmInfo.BGMFadeVol;
                                bgmInfo.BGMFadeFlag = (int)BgmFade.Idol;
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Load and add BGM with certain index to the manager.
        /// </summary>
        /// <param name="index">Index.</param>
        /// <param name="filename">没有.mp3/.ogg 因為是用Resource的Load.</param>
        public void LoadBGM(int index, string filename)
        {
            // A second load with the same index keeps the first clip, even if the filename
            // differs.
            if (BGMInfoDict.ContainsKey(index))
            {
                return; // Already loaded.
            }

            // A missing path or a non-audio asset gives a null clip. The source and dictionary
            // entry are still created.
            AudioClip bgm = Resources.Load(filename) as AudioClip;
            AudioSource as_bgm = gameObject.AddComponent<AudioSource>();
            as_bgm.loop = true;
            as_bgm.clip = bgm;

            int bgmFadeFlag = (int)BgmFade.Idol;
            float bgmFadeVol = 1.0f;
            BGMInfoDict.Add(index, new BGMInfo(as_bgm, bgmFadeFlag, bgmFadeVol, bgm));

            // Init rejects 0, so only the default 4 or a positive count from Init reaches this
            // check.
            if (BGM_MAX > 0 && BGMInfoDict.Count > BGM_MAX)
            {
                Debug.LogWarning("SoundManager Loaded more than " + BGM_MAX + " BGMs(" + BGMInfoDict.Count
                    + "). If it is fine for you, please SetBGMChannelMax() to a larger number or set to 0 which means unlimited, to disable this warning.");
            }
        }

        /// <summary>
        /// Plaies the BGM. If the indexed BGM haven't been loaded, nothing will happen.
        /// </summary>
        /// <param name="index">Index.</param>
        /// <param name="loop">If set to <c>true</c> loop.</param>
        public void PlayBGM(int index, bool loop = true)
        {
            // This check runs before StopBGM, so repeated calls for the same index don't restart
            // the track. A track paused under that index also stays paused.
            if (BGMIndexInPlaying == index)
            { // Already playing.
                return;
            }

            // Stops every loaded track, so at most one track plays at a time after this call.
            StopBGM();
            if (BGMInfoDict.ContainsKey(index))
            {
                BGMInfo info = BGMInfoDict[index];
                if (volume.IsBGMOn)
                {
                    // The track starts at the full stored level, not faded in.
                    info.BGMsource.volume = volume.BGM;
                }
                else
                {
                    info.BGMsource.volume = 0.0f;
                }
                info.BGMsource.loop = loop;
                info.BGMsource.Play();
                BGMIndexInPlaying = index;
            }
            else
            {
                Debug.LogWarning("SoundManager.cs, PlayBGM(" + index + ", " + loop + ") failed. Index doesn't exist.");
            }

            // Re-applies mute so a source added by LoadBGM after the last SetVolumeMute also
            // follows the device state.
            SetVolumeMute();
        }

        /// <summary>
        /// Pauses the BGM.
        /// </summary>
        /// <param name="index">Index.</param>
        public void PauseBGM(int index)
        {
            if (BGMInfoDict.ContainsKey(index))
            {
                BGMInfo info = BGMInfoDict[index];
                // Pausing leaves BGMIndexInPlaying unchanged.
                info.BGMsource.Pause();
            }
            else
            {
                Debug.LogWarning("SoundManager.cs, PauseBGM(" + index + ") failed. Index doesn't exist.");
            }
        }

        /// <summary>
        /// Fade the BGM.
        /// </summary>
        /// <param name="index">Index.</param>
        /// <param name="flag">Flag.</param>
        public void FadeBGM(int index, BgmFade flag, float vol)
        {
            if (BGMInfoDict.ContainsKey(index))
            {
                BGMInfo info = BGMInfoDict[index];
                // Only the direction and target are stored here, and Update does the stepping.
                // With Idol, the target is stored but nothing moves.
                info.BGMFadeFlag = (int)flag;
                info.BGMFadeVol = vol;
            }
        }
        public void FadeBGM(int index, BgmFade flag)
        {
            if (BGMInfoDict.ContainsKey(index))
            {
                BGMInfo info = BGMInfoDict[index];
                info.BGMFadeFlag = (int)flag;
                // Out fades to silence and In fades to the stored BGM level. For example, with
                // volume.BGM at 0.8, a fade In stops at 0.8.
                info.BGMFadeVol = (flag == BgmFade.Out) ? 0.0f : volume.BGM;
            }
        }

        /// <summary>
        /// Stops the BGM.
        /// </summary>
        /// <param name="index">Index.</param>
        public void StopBGM(int index)
        {
            // The playing index is cleared only when it matches, so stopping some other index
            // leaves the current track marked.
            if (this.BGMIndexInPlaying == index)
            {
                this.BGMIndexInPlaying = -1;
            }
            if (BGMInfoDict.ContainsKey(index))
            {
                BGMInfo info = BGMInfoDict[index];
                // Volume is set to 0 before Stop, so a later fade In starts from silence.
                info.BGMsource.volume = 0.0f;
                info.BGMsource.Stop();
            }
        }
        public void StopBGM()
        {
            // Every loaded track is stopped, not just the one marked as playing.
            this.BGMIndexInPlaying = -1;
            foreach (int index in BGMInfoDict.Keys)
            {
                BGMInfo info = BGMInfoDict[index];
                info.BGMsource.volume = 0.0f;
                info.BGMsource.Stop();
            }
        }

        /// <summary>
        /// Load a SE.
        /// </summary>
        /// <param name="index">Index.</param>
        /// <param name="filename">Filename.</param>
        public void LoadSE(int index, string filename)
        {
            // There is no bounds check, so the index must fall in 0 to SE_MAX-1 as sized by Init.
            // Otherwise IndexOutOfRangeException is thrown.
            SE[index] = Resources.Load(filename) as AudioClip;
        }

        /// <summary>
        /// PlaySE
        /// </summary>
        /// <param name="index">Index.</param>
        public int PlaySE(int index)
        {
            // With vol at 1.0, the effect plays at exactly volume.SE.
            return PlaySE(index, 1.0f);
        }

        /// <summary>
        /// Plaies the SE.
        /// </summary>
        /// <param name="index">Index.</param>
        /// <param name="vol">Vol.</param>
        public int PlaySE(int index, float vol)
        {
            // サイレントモードであれば再生させない
            if (MuteModeListener.CheckSilentMode() && (MuteModeListener.CheckHeadsetMode() != MuteModeListener.HeadsetMode.IN))
            {
                // 動的Mute
                return -1;
            }

            // The switched-off case returns -1, the same value as the silent case and the case
            // where no channel is free.
            if (!volume.IsSEOn)
            {
                return -1;
            }

            for (int i = 0; i < SEsources.Length; i++)
            {
                // The first idle source wins, and effects already playing are never cut off. With
                // 8 channels, a ninth overlapping effect is dropped.
                if (!SEsources[i].isPlaying)
                {
                    SEsources[i].clip = SE[index];
                    // vol scales the stored SE volume: with the default vol 1, volume.SE 0.5 gives
                    // 0.5.
                    SEsources[i].volume = volume.SE * vol;
                    SEsources[i].Play();
                    SeFadeFlag[i] = 0;
                    SEFadeVol[i] = 0.0f;
                    // The returned channel index tells the caller which source took the effect.
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Stops the SE.
        /// </summary>
        public void StopSE()
        {
            // PlaySE sets the volume again on the next play, so zeroing it here does not persist.
            foreach (AudioSource se in SEsources)
            {
                se.volume = 0.0f;
                se.Stop();
            }
        }

        /// <summary>
        /// Turns the BGM onOff.
        /// </summary>
        public void TurnBGMOnOff()
        {
            // The new switch state is applied to every loaded track, playing or not. The device
            // mute state is separate and left untouched.
            volume.IsBGMOn = !volume.IsBGMOn;

            foreach (KeyValuePair<int, BGMInfo> pair in BGMInfoDict)
            {
                BGMInfo bgmInfo = pair.Value;
                if (volume.IsBGMOn)
                {
                    bgmInfo.BGMsource.volume = volume.BGM;
                }
                else
                {
                    bgmInfo.BGMsource.volume = 0.0f;
                }
            }
        }

        /// <summary>
        /// Turns the SE onOff.
        /// </summary>
        public void TurnSEOnOff()
        {
            volume.IsSEOn = !volume.IsSEOn;

            foreach (AudioSource se in SEsources)
            {
                // The volume set here on idle sources is overwritten by PlaySE, which assigns
                // volume.SE * vol on each play.
                if (volume.IsSEOn)
                {
                    se.volume = volume.SE;
                }
                else
                {
                    se.volume = 0.0f;
                }
            }
        }
    }
}
