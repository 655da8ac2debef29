/*
 * Edits a share comment: Show fills the input and, if the image file exists, shows it as a
 * screenshot. Exec or Submit store the text under android_facebook_comment and hide with 1, while
 * Cancel hides with 0.
 */
using UnityEngine;
using SolsaVex;
using BrateNor;
using Data;

namespace UI
{
	public class MessageEditDialog : DialogBehaviour
	{
		[SerializeField] UIInput comment;
		[SerializeField] UIToggle checkBox;
		[SerializeField] UITexture screenShot;
		[SerializeField] UISprite toggleButton;

		public bool imageSend
		{
			// True unless the toggle sprite's alpha is exactly 0.
			get { return toggleButton.color.a == 0 ? false : true; }
		}

		public void Show(string text, string img, OnEventCallback closed)
		{
			comment.defaultText = comment.value = text;
			base.Show(closed);

			if (System.IO.File.Exists( img ))
			{
				// ローカルに保存した画像を読込みスクリーンショット画像として設定
				var bytes = System.IO.File.ReadAllBytes( img );

				if(bytes != null)
				{	
					var texture = new Texture2D( 0, 0 );
					texture.LoadImage( bytes );
					
					// Fixed width 160 with height kept to the image's aspect ratio and capped at
					// 284: a 480x320 image gives 160*320/480 = 106.
					int height = 160 * texture.height / texture.width;
					if(284 <= height) height = 284;

					screenShot.mainTexture = texture;
					screenShot.width = 160;
					screenShot.height = height;
				}
			}
		}

		public void Update()
		{
		}

		public void Submit()
		{
			// Takes text from UIInput.current, the input that fired the submit.
			setMessage( UIInput.current.value );
			Hide(1);
		}

		public void OnClick()
		{
			switch (UIButton.current.name)
			{
				case "ButtonMessageEditExec":
					setMessage( comment.text );
					SoundWrapper.Instance.PlaySE( "se01_2" );
					Hide(1);
					break;

				case "ButtonMessageEditCancel":
					SoundWrapper.Instance.PlaySE( "se02_2" );
					Hide(0);
					break;
			}
		}

		void setMessage( string msg )
		{
			Data.UserData.Instance.SetString( "android_facebook_comment", msg );
		}
	}
}
