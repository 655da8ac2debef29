/*
 * Shares the player's area progress as a tweet or a Facebook post and grants a key bonus at most
 * once per calendar day. exec is set when a share starts and cleared only when the SNS callback
 * chain ends, so the back and share buttons do nothing while a share or its follow-up dialog is
 * open. When the bonus is granted, a successful share shows snsResultDialog; when it was already
 * taken today, it shows okDialog instead. Closing either one hides this dialog.
 */
using System;
using UnityEngine;
using SolsaVex;
using BrateNor;

namespace UI
{
	public class SNSDialog : DialogBehaviour
	{
		[SerializeField]private UILabel title;
		[SerializeField]private UILabel comment;
		[SerializeField]private UIButton okButton;
		[SerializeField]private UIButton facebookButton;
		[SerializeField]private OkDialog okDialog;
		[SerializeField]private SNSResultDialog snsResultDialog;
		[SerializeField]new public UISprite connectingSprite;

		private bool exec;
		/// <summary>
		/// Set after any non-failure Facebook result and never cleared, so Show keeps the Facebook
		/// button disabled on every later open of this instance.
		/// </summary>
		private bool facebookSended;

		public void SetTitle(string str)
		{
			this.title.text = str;
		}

		public void SetComment(string str)
		{
			this.comment.text = str;
		}

		public override void Show( OnEventCallback closed )
		{
			base.Show( closed );

			if (facebookSended) {
				this.facebookButton.isEnabled = false;
			}

			// Resetting exec here allows share and back clicks again.
			this.exec = false;
		}


		public void Update()
		{
		}

		public void OnClick()
		{
			switch (UIButton.current.name) {
			case "ButtonSNSBack":
				if (this.exec) {
					return;
				}
				BrateNor.SoundWrapper.Instance.PlaySE ("se02_2");
				Hide ();
				break;
			case "SNSTweetButton":
				{
					if (this.exec) {
						return;
					}

					this.exec = true;

					SoundWrapper.Instance.PlaySE ("se01_2");
					ActiveLayerManager.Instance.active = GameDefine.ActiveSNSDialog;

					int nextArea = 0;
					// nextArea ends at the last index of an unbroken run of nonzero area_open
					// flags. With area_open0 to area_open2 set and area_open3 at 0, it is 2 and
					// the message shows 3. With area_open0 at 0 it stays 0 and the message shows
					// 1, and it never passes 7.
					for (int i = 0; i < 8; ++i) {
						if (Data.UserData.Instance.GetInt ("area_open" + i, 0) == 0) {
							break;
						}
						nextArea = i;
					}
					string comment = string.Format("エリア{0}まで解放!", (nextArea + 1));

					string hashtap = "ルームスイーパ,jalsarel";

					SNSManager.Instance.TweetShare (comment, "https://studio.example/product/roomsweeper/", hashtap, "title", delegate(SNSManager.Result result) {
						switch (result) {
						case SNSManager.Result.Failure:
							this.exec = false;
							ActiveLayerManager.Instance.active = GameDefine.ActiveAll;
							break;
						case SNSManager.Result.Success:
							// yyyyMMdd strings sort in date order, so a later day compares greater
							// than the stored day and the same day compares equal; this branch
							// grants the bonus only when CompareTo returns exactly 1.
							string now_str = System.DateTime.Now.ToString("yyyyMMdd");
							// 前回ボーナスを受け取った日と比較する
							if (now_str.CompareTo (Data.UserData.Instance.GetString ("sns_incentive_time")) == 1) {
								// The new key total is capped, so any sum above 999 is stored as
								// 999.
								int key = Mathf.Min( 999 , Data.UserData.Instance.GetInt( "key_count", 0 ) +GameDefine.SNSIncentiveNum);
								Data.UserData.Instance.SetInt ("key_count", key);
								Data.UserData.Instance.SetString ("sns_incentive_time", now_str);

								// ボーナス獲得ダイアログを出す
								snsResultDialog.Show( delegate(int selected){
									this.exec = false;
									ActiveLayerManager.Instance.active = GameDefine.ActiveAll;
									Hide(0);
								});
							} else {
								okDialog.SetMessage("投稿が完了しました\n(シェアボーナスは1日1回まで)");
								okDialog.Show( delegate(int selected) {
									this.exec = false;
									ActiveLayerManager.Instance.active = GameDefine.ActiveAll;
									Hide(0);
								});
							}

							break;
						// Any result other than Failure or Success releases the lock without
						// showing a dialog.
						default:
							this.exec = false;
							ActiveLayerManager.Instance.active = GameDefine.ActiveAll;
							break;
						}
					});
					break;
				}
			case "SNSFacebookButton":
				{
					if (this.exec) {
						return;
					}

					this.exec = true;

					SoundWrapper.Instance.PlaySE ("se01_2");
					ActiveLayerManager.Instance.active = GameDefine.ActiveSNSDialog;

					int nextArea = 0;
					for (int i = 0; i < 8; ++i) {
						if (Data.UserData.Instance.GetInt ("area_open" + i, 0) == 0) {
							break;
						}
						nextArea = i;
					}
					string comment = string.Format("エリア{0}まで解放!", (nextArea + 1));

					SNSManager.Instance.FacebookShare (comment, "https://studio.example/product/roomsweeper/", "title", delegate(SNSManager.Result result) {
						switch (result) {
						case SNSManager.Result.Failure:
							this.exec = false;
							ActiveLayerManager.Instance.active = GameDefine.ActiveAll;
							break;
						// Any result other than Failure (the same value as Cancel) is treated as
						// posted here.
						default:
							
							facebookSended = true;
							facebookButton.isEnabled = false;

							string now_str = System.DateTime.Now.ToString("yyyyMMdd");
							// 前回ボーナスを受け取った日と比較する
							if( 0 < now_str.CompareTo(Data.UserData.Instance.GetString("sns_incentive_time")) )
							{
								int key = Data.UserData.Instance.GetInt( "key_count", 0 ) +GameDefine.SNSIncentiveNum;
								Data.UserData.Instance.SetInt ("key_count", key);
								Data.UserData.Instance.SetString ("sns_incentive_time", now_str);
								
								// ボーナス獲得ダイアログを出す
								snsResultDialog.Show( delegate(int selected){
									this.exec = false;
									ActiveLayerManager.Instance.active = GameDefine.ActiveAll;
									Hide( 0 );
								});
							}
							else
							{
								okDialog.SetMessage("投稿が完了しました\n(シェアボーナスは1日1回)");
								okDialog.Show( delegate(int selected) {
									this.exec = false;
									ActiveLayerManager.Instance.active = GameDefine.ActiveAll;
									Hide( 0 );
								});
							}
							
							break;
						}
					});
					break;
				}
			default:
				break;
			}
		}
	}
}
