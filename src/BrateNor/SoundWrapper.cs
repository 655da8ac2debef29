/*
 * Gives name-based access to the SoundManager singleton: file names are mapped to numbered
 * AudioClip slots (128 for SE, 8 for BGM), and play calls translate names back to slots. Start
 * makes sure a GameObject named SoundManager exists, then Init configures it once, sets the
 * default BGM volume and applies the mute flags stored in UserData. Clips must be registered with
 * LoadBGMList or LoadSEList before PlayBGM or PlaySE can find them. Update counts down per-SE
 * frame counters that PlaySE uses to suppress rapid repeats.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Garvevik;
using Data;

namespace BrateNor
{
	/// <summary>
	/// Garvevik.SoundManagerのwrapper.
	/// </summary>
	public class SoundWrapper : SolsaVex.SingletonBehaviour<SoundWrapper>
	{
		private const int SE_AUDIO_CLIP_NUM = 128; // SE用AudioClipの個数
		private const int BGM_AUDIO_CLIP_NUM = 8; // BGM用AudioClipの個数
		public static int NONE = -1; // 対象が見つからなかった場合のインデックス
		private const float BGM_DEFAULT_VOLUME = 0.3f; // BGMのデフォルト音量

		private bool inited = false;	// 初期化されたかどうか

		private int currentBGMIndex;	// 現在再生しているBGMのインデックス

		// BGM
		private string bgmDirectory = "Sounds/BGM/"; // bgmが保存されているディレクトリ
		private Dictionary<string, int> bgmIndexes = new Dictionary<string, int>(); // key:BGMファイル名 value:audioClipの位置

		// SE
		private string seDirectory = "Sounds/SE/"; // seが保存されているディレクトリ
		private Dictionary<string, int> seIndexes = new Dictionary<string, int>(); // key:SEファイル名 value:audioClipの位置
		private List<int> seIntervals = new List<int>(); // seファイルが連続で再生されるのを防ぐためのインターバル

		void Awake()
		{
			// Only SoundWrapper.Instance survives; extra instances remove this component and never
			// reach DontDestroyOnLoad.
			if(this != SoundWrapper.Instance)
			{
				//自分自身を破棄して抜ける
				Destroy(this);
				return;
			}

			//シーン切り替え時に破棄されないようにする
			DontDestroyOnLoad(gameObject);
		}

		void Start()
		{
			/// 音鳴らす GameObject
			//「SoundManagerがセットアップされていません」と出る場合はnew GameObjectして
			//SoundManagerコンポーネントをつける
			if(GameObject.Find("SoundManager") == null){
				GameObject obj = new GameObject("SoundManager");
				// The string overload of AddComponent looks the component up by its class name.
				obj.AddComponent("SoundManager"); // GameObjectに対してAddComponent
			}

			Init();
		}

		public void Init()
		{
			// Start calls Init and it is public too, so the flag keeps setup from running twice.
			if(inited) return;

			// Sets the slot counts that GetSEFreeIndex and GetBGMFreeIndex search within.
			SingletonMonoBehaviour<SoundManager>.Instance.Init(SE_AUDIO_CLIP_NUM, BGM_AUDIO_CLIP_NUM);

			SingletonMonoBehaviour<SoundManager>.Instance.volume.BGM = BGM_DEFAULT_VOLUME;

			//シーン切り替え時に破棄されないようにする
			DontDestroyOnLoad(SingletonMonoBehaviour<SoundManager>.Instance.transform.gameObject);

			// A stored 1 mutes; the default 0 or any other value leaves sound on.
			if(UserData.Instance.GetInt ("MuteBGM",0) == 1)
			{
				SingletonMonoBehaviour<SoundManager>.Instance.volume.IsBGMOn = false;
			}

			if(UserData.Instance.GetInt ("MuteSE",0) == 1)
			{
				SingletonMonoBehaviour<SoundManager>.Instance.volume.IsSEOn = false;
			}

			this.inited = true;
		}

		void Update()
		{
			// seファイルが連続再生されないように、毎フレーム連続再生を防ぐ用インターバルを減らしていく
			for(int i = 0; i < seIntervals.Count; ++i) {
				// Counters stop at zero, and a slot whose counter is 0 may play again.
				if(0 < seIntervals[i]) {
					seIntervals[i]--;
				}
			}
		}

		/// <summary>
		/// BGMが保存されているDirectoryを設定する
		/// </summary>
		/// <param name="dir">directoryのPath</param>
		public void SetBGMDirectory(string dir)
		{
			bgmDirectory = dir;
			// Ensures directory plus file forms a path, e.g. "Sounds/Jingle" becomes
			// "Sounds/Jingle/".
			if(!bgmDirectory.EndsWith("/")) {
				bgmDirectory += "/";
			}
		}

		/// <summary>
		/// BGMファイルを読み込む
		/// </summary>
		/// <param name="list">bgmファイル名のList</param>
		public void LoadBGMList(List<string> list)
		{
			foreach(string file in list) {
				// Names already registered are skipped, so loading the same list again loads
				// nothing twice.
				if(BGMFileToIndex(file) == NONE) {
					int index = GetBGMFreeIndex();
					SingletonMonoBehaviour<SoundManager>.Instance.LoadBGM(index, bgmDirectory + file);
					bgmIndexes[file] = index;
				}
			}
		}

		/// <summary>
		/// bgmファイルを保存できるAudioClipの位置を返す
		/// </summary>
		/// <returns>AudioClipの位置</returns>
		public int GetBGMFreeIndex()
		{
			// Returns the first slot not yet used as a value in bgmIndexes; with slots 0 and 1
			// taken it returns 2.
			for(int i = 0; i < BGM_AUDIO_CLIP_NUM; i++) {
				if(bgmIndexes.ContainsValue(i) == false) {
					return i;
				}
			}
			// Reached only when all 8 slots are taken.
			Debug.Assert(false);
			return NONE;
		}


		/// <summary>
		/// BGMを再生(ファイル名にDirectetryは入れない)
		/// </summary>
		/// <param name="file">再生するBGMのファイル名(directeryは入れない)</param>
		/// <param name="loop">ループ再生するか</param>
		public void PlayBGM(string file, bool loop=true)
		{
			int index = BGMFileToIndex(file); // 引数はExtensions無し
			Debug.Assert(index != NONE);
			// Remembered so FadeBGM fades the most recently started track.
			currentBGMIndex = index;
			SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM(index, loop);
		}

		/// <summary>
		/// BGMを停止(フェードせず即時停止)
		/// </summary>
		public void StopBGM()
		{
			SingletonMonoBehaviour<SoundManager>.Instance.StopBGM();
		}

		/// <summary>
		/// BGMをフェード(フェードが完了した段階で停止する)
		/// </summary>
		public void FadeBGM()
		{
			SingletonMonoBehaviour<SoundManager>.Instance.FadeBGM(this.currentBGMIndex, SoundManager.BgmFade.Out);
		}

		/// <summary>
		/// BGMのファイル名からAudioClipの位置検索(ファイル名にDirectetryは入れれない)
		/// </summary>
		/// <param name="file">BGMのファィル名(Directoryは入れない)</param>
		/// <returns>AudioClipの位置</returns>
		public int BGMFileToIndex(string file)
		{
			// Extension無しのファイル名を貰う
			if(bgmIndexes.ContainsKey(file) == false) {
				return NONE;
			}
			return bgmIndexes[file];
		}

		/// <summary>
		/// BGMの再生音量をセット
		/// </summary>
		/// <param name="vol">0.0~1.0</param>
		public void SetBGMVolume(float vol)
		{
			if(SingletonMonoBehaviour<SoundManager>.Instance.volume == null) return;

			// vol scales the 0.3 default: vol 0.5 stores 0.15, and 1.0 restores the default.
			SingletonMonoBehaviour<SoundManager>.Instance.volume.BGM = BGM_DEFAULT_VOLUME * vol;
			SingletonMonoBehaviour<SoundManager>.Instance.TurnBGMOnOff();
			SingletonMonoBehaviour<SoundManager>.Instance.TurnBGMOnOff();
		}

		/// <summary>
		/// SEが保存されているDirectoryを設定する
		/// </summary>
		/// <param name="dir">directoryのPath</param>
		public void SetSEDirectory(string dir)
		{
			seDirectory = dir;
			if(!seDirectory.EndsWith("/")) {
				seDirectory += "/";
			}
		}

		/// <summary>
		/// SEファイルを読み込む
		/// </summary>
		/// <param name="list">seファイル名Listリストのリスト</param>
		public void LoadSEList(List<string> list)
		{
			foreach(string file in list) {

				if(this.SEFileToIndex(file) == NONE) {
					int index = GetSEFreeIndex();
					SingletonMonoBehaviour<SoundManager>.Instance.LoadSE(index, seDirectory + file);
					seIndexes[file] = index;
					// One counter per loaded SE; nothing here removes entries, so slots are handed
					// out as 0, 1, 2 and the n-th counter belongs to slot n, which PlaySE relies
					// on when indexing seIntervals.
					seIntervals.Add(0);
				}
			}
		}

		/// <summary>
		/// seファイルを保存できるAudioClipの位置を返す
		/// </summary>
		/// <returns>AudioClipの位置</returns>
		public int GetSEFreeIndex()
		{
			for(int i = 0; i < SE_AUDIO_CLIP_NUM; i++) {
				if(seIndexes.ContainsValue(i) == false) {
					return i;
				}
			}
			Debug.Assert(false);
			return NONE;
		}

		/// <summary>
		/// SEを再生(ファイル名にDirectetryは入れれない。読み込み済み且つ連続で再生されないファイルのみ再生される。)
		/// </summary>
		/// <param name="file">再生するSEのファイル名</param>
		/// <param name="vol">再生する音量で0.0~1.0</param>
		/// <param name="interval">何フレーム間同じSEを再生しないか(0で無視</param>
		public void PlaySE(string file, float vol=1.0f, int interval=0)
		{
			int index = this.SEFileToIndex(file); // 引数はExtensions無し
			// Names never loaded are ignored without any message.
			if(index == NONE) return;
			
			// Interval 0 skips throttling and leaves the counter alone. Example: PlaySE("hit", 1f,
			// 10) plays and sets the counter to 10; later calls with an interval return early
			// until ten Update frames count it back to 0, while calls with interval 0 still play.
			if(0 < interval) {
				if(0 < seIntervals[index]) {
					return;
				}else {
					if(seIntervals[index] < interval) {
						seIntervals[index] = interval;
					}
				}

			}

			SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(index, vol);
		}

		/// <summary>
		/// SEを停止
		/// </summary>
		public void StopSE()
		{
			SingletonMonoBehaviour<SoundManager>.Instance.StopSE();
		}

		/// <summary>
		/// SEのファイル名からAudioClipの位置検索(ファイル名にDirectetryは入れない)
		/// </summary>
		/// <param name="file">SEのファイル名(Directoryは入れない)</param>
		/// <returns>AudioClipの位置</returns>
		public int SEFileToIndex(string file)
		{
			// Names are matched exactly as given to LoadSEList, with no directory.
			if(seIndexes.ContainsKey(file) == false) {
				return NONE;
			}
			return seIndexes[file];
		}




	}
}
