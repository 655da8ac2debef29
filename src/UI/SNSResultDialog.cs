/*
 * Plays the bonus-key animation. On Show the OK button is disabled and SNSIncentiveNum keys are
 * created to travel from startKey to goalKey, with the labels counting as they go. The final
 * callback re-enables OK, so the dialog cannot be dismissed mid-animation.
 */
using UnityEngine;

using SolsaVex;
using BrateNor;

namespace UI
{
	public class SNSResultDialog : DialogBehaviour
	{
		[SerializeField]private UIButton okButton;
		[SerializeField]private GameObject startKey;
		[SerializeField]private UILabel startKeyCount;
		[SerializeField]private GameObject goalKey;
		[SerializeField]private UILabel goalKeyCount;

		bool exec = false;

		public override void Show( OnEventCallback closed )
		{
			base.Show( closed );
			okButton.state = UIButtonColor.State.Disabled;

			SingletonBehaviour<KeyMoveGenerater>.Instance.Create(
				startKey.transform.position,
				goalKey.transform.localPosition, 
				GameDefine.SNSIncentiveNum,100.0f,
				0.1f,
				0.8f,
				0.0f,
				delegate () {
					// Both count labels must hold integer text for int.Parse; the start count
					// stops at 0 and the goal count at 999.
					int cnt = Mathf.Max(0, int.Parse( this.startKeyCount.text ) - 1);
					this.startKeyCount.text = cnt.ToString();
					BrateNor.SoundWrapper.Instance.PlaySE("getkey");
				},
				delegate() {
					int cnt = Mathf.Min(999,int.Parse( this.goalKeyCount.text ) + 1);
					this.goalKeyCount.text = cnt.ToString();
					BrateNor.SoundWrapper.Instance.PlaySE("countupkey");
				},
				delegate () {
					okButton.state = UIButtonColor.State.Normal;
				}
			);

		}

		public void Update()
		{
		}

		public void OnClick()
		{
			switch (UIButton.current.name) {
			case "ButtonSNSResultBack":
				BrateNor.SoundWrapper.Instance.PlaySE ("se02_2");
				Hide ();
				break;
			default:
				break;
			}
		}
	}
}
