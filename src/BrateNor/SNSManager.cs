/*
 * Sends Twitter and Facebook shares through native plugins and reports each outcome to one stored
 * callback as a Result. Every share call overwrites resultCallback, and every outcome passes
 * through SNSCallback, which maps a result string to Result; "2" first waits 0.5 s in a coroutine.
 * The Facebook path shows messageEditDialog, binds the Android back key to closing it, and shares
 * only when the user picks option 1. Image names become PNG files under persistentDataPath,
 * written from Resources/Img when missing.
 */
using UnityEngine;
using System.Collections;
using System.IO;


namespace BrateNor
{
	public class SNSManager : SolsaVex.SingletonBehaviour<SNSManager>
	{
		public delegate void OnResultCallback(SNSManager.Result result);

		private const string CallbackMethod = "SNSCallback";

		// デバッグ表示に使用するリザルト文字列
		private const string DebugResult = "1";

		// Androidのツイート時にウィンドウ移動の影響で即移行でリザルトを取得できないため、
		// 0.5秒経ってから実行する
		private const float AndroidTwitterWaitInterval = 0.5f;

		[SerializeField]
		private UI.MessageEditDialog messageEditDialog = null;

		[SerializeField]
		private GameObject connectingSprite = null;

		// sns結果コールバック変数
		private OnResultCallback resultCallback = null;
		
		private string imagePath = string.Empty;


		public SNSManager()
		{
		}
		
		
//=============================================================================
// コンポーネントハンドラ
//=============================================================================
		public void Awake()
		{
			// Any instance other than SNSManager.Instance removes only this component, leaving its
			// GameObject in place.
			if(this != SNSManager.Instance)
			{
				//自分自身を破棄して抜ける
				Object.Destroy(this);
				return;
			}
		}
		
		
//=============================================================================
// 
//=============================================================================
		public void TweetShare(string text, string url, string tags,string image = "", OnResultCallback callback = null)
		{
			// コールバックを登録
			resultCallback = callback;
			// Runs before the post: with a callback registered, "2" starts waitInterval, which
			// after 0.5 s reports Success, since it treats any string other than "0" as success.
			SNSCallback("2");

			if(image != string.Empty)
			{
				// 画像がファイルとして出力がなければ出力
				string path = Path.Combine(Application.persistentDataPath, image + ".png");
				// Once written the PNG is reused on later shares; if the resource is missing no
				// file is written, but the path is still passed on.
				if(!File.Exists(path))
				{
					Texture2D tex = Resources.Load("Img/" + image) as Texture2D;
					if(tex != null)
					{
						File.WriteAllBytes(path, tex.EncodeToPNG());
					}
				}

				// Twitter投稿
				Garvevik.SNSShare.GetInstance().TwitterShareWithImage(text, url, tags, path);
			}
			else
			{
				// Twitter投稿
				Garvevik.SNSShare.GetInstance().TwitterShareWithImage(text, url, tags, string.Empty);
			}
		}
		
		public void FacebookShare(string text, string url, string image = "", OnResultCallback callback = null)
		{
			// コールバックを登録

			resultCallback = callback;
			Debug.Log ("FacebookShare(text:" + text + " / url:" + url + " / image:" + image + ")");

			// リソースからファイルを出力
			imagePath = Path.Combine(Application.persistentDataPath, image + ".png");
			if(!File.Exists(imagePath))
			{
				Texture2D tex = Resources.Load("Img/" + image) as Texture2D;
				if(tex != null)
				{
					File.WriteAllBytes(imagePath, tex.EncodeToPNG());
				}
			}

			SingletonMonoBehaviour<GarvevikSystem>.Instance.SetAndroidBackKeyAction(() => {

				messageEditDialog.Hide(0);

			});

			// A selection of 1 means the user confirmed; any other value reports Cancel through
			// SNSCallback.
			messageEditDialog.Show("", imagePath,(selected) => {
				
				// Clears the back-key binding set above once the dialog has answered.
				SingletonMonoBehaviour<GarvevikSystem>.Instance.SetAndroidBackKeyAction(null);
				
				if(selected == 1)
				{	// YES

					if(this.connectingSprite != null)
					{
						this.connectingSprite.SetActive(true);
					}
					string message = Data.UserData.Instance.GetString("android_facebook_comment");
					Debug.Log("imageSend:" + messageEditDialog.imageSend);
					if(!messageEditDialog.imageSend)
					{
						// This assigns the captured parameter, so Share gets an empty image name
						// when image sending is off; otherwise it gets the resource name, not
						// imagePath.
						image = string.Empty;
					}
					AndroidFacebook.Instance.Share(message, "", image, (bool result) => {

						if(this.connectingSprite != null)
						{
							this.connectingSprite.SetActive(false);
						}

						Debug.Log ("Facebook Result:" + result);

						// Maps the plugin's bool to the "1" or "0" string SNSCallback understands.
						SNSCallback(result ? DebugResult: "0");

					});

				} else {

					SNSCallback("0");

				}
			});
		}
		
		//iosコールバック
		public void SNSCallback(string result)
		{
			// With no callback registered every result, including "2", is dropped.
			if(this.resultCallback == null)
			{
				return;
			}
			
			// Twitter投稿
			if(result == "2")
			{
				StartCoroutine(this.waitInterval(AndroidTwitterWaitInterval, result));
			}
			else
			{
				// 受け取った文字列をenum型に変換
				// 文字列が"1"ならリザルト成功、"0"ならキャンセルとする
				Result rst = Result.Cancel;
				// Only "1" becomes Success here; "0" or "-1" both become Cancel.
				if(result == DebugResult)
				{
					rst = Result.Success;
				}
				
				// コールバック呼び出し
				this.resultCallback(rst);
			}
		}
		
		// インターバル中は待機してから呼ぶ
		private IEnumerator waitInterval(float interval, string result)
		{
			yield return new WaitForSeconds(interval);
			
			// Reached only for "2", so this yields Success; resultCallback is read after the wait,
			// so a callback registered meanwhile is the one called.
			Result rst = result == "0" ? Result.Cancel : Result.Success;

			// コールバック呼び出し
			this.resultCallback(rst);
		}
		
		/// 1:OK	1以外:NG
		public enum Result
		{
			/// <summary>
			/// Failure shares the value 0 with Cancel, so callers cannot tell them apart.
			/// </summary>
			Cancel = 0,
			Failure = Cancel,
			Success = 1,
		}
	}
}
