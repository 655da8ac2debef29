/*
 * Simple message box: Show sets the label text and then opens with the callback, and any click
 * plays the cancel sound and hides it.
 */
using UnityEngine;

using SolsaVex;
using BrateNor;

namespace UI
{
	public class OkDialog : DialogBehaviour
	{
		[SerializeField] UILabel message;
		
		public void SetMessage(string msg)
		{
			message.text = msg;
		}

		public void Show(string text, OnEventCallback callback)
		{
			SetMessage(text);
			base.Show(callback);
		}

		public void OnClick()
		{
			SoundWrapper.Instance.PlaySE( "se02_2" );
			
			Hide();
		}
	}
}
