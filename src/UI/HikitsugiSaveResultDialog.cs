/*
 * Shows the relation code and password from a transfer save; Result must be called before Show to
 * fill the labels, and OK only hides the dialog.
 */
using UnityEngine;

using SolsaVex;
using Garvevik;
using BrateNor;

namespace UI
{
	public class HikitsugiSaveResultDialog : DialogBehaviour
	{
		[SerializeField] UILabel relationCode;
		[SerializeField] UILabel password;

		public void Result(string _relation, string _password)
		{
			relationCode.text = _relation;
			password.text = _password;
		}

		public void OnClick()
		{
			switch (UIButton.current.name)
			{
			case "ButtonHikitsugiSaveResultOK":
				// キャンセル音
				SoundWrapper.Instance.PlaySE( "se02_2" );

				// AndroidBackKeyEventの指定場所がHikitsugiSaveDialogと競合するためHideとする
				Hide();
				break;
			}
		}
	}
}
