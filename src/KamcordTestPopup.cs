/*
 * Lets the user pick exactly four share targets on a grid of on/off buttons. Init marks buttons
 * from the current targets. Each press flips that button's flag and rebuilds the labels, the count
 * and the pending parameter, and OKAct hands the parameter to KamcordTest only when four are on.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class KamcordTestPopup : MonoBehaviour {
	public GameObject Text7;
	public GameObject TextCnt;
	public GameObject TextAlert;
	public GameObject[] Buttons;
	/// <summary>
	/// There is one flag per button slot, seven in all, indexed as in GetIndexFromTarget. Init
	/// hides the seventh slot's button.
	/// </summary>
	public List<bool> RadioList;

	private MonoBehaviour mParentMono;
	private KamcordShareTargetParameter mParam;
	private int cnt;

	public void Init(KamcordShareTargetParameter param , MonoBehaviour parentMono){
		mParam = param;
		mParentMono = parentMono;

		Text7.SetActive(false);
		Buttons[6].SetActive(false);
		TextAlert.SetActive(false);

		RadioList = new List<bool>(){false , false , false , false , false , false , false  };
		// Only a four-target parameter is read back, and each listed target switches on its own
		// slot. The starting set from KamcordTest therefore turns on slots 1, 0, 2 and 5.
		if(param.target.Length == 4){
			foreach(Kamcord.ShareTarget t in param.target){
				RadioList[GetIndexFromTarget(t)] = true;
			}
		}

		RefreshButtonOnOff();
	}

	private void RefreshButtonOnOff(){
		cnt = 0;
		for(int i=0; i<Buttons.Length; i++){
			if(RadioList[i] == true){
				SetButton(Buttons[i] , true);
				cnt ++;
			}else{
				SetButton(Buttons[i] , false);
			}
		}

		mParam = GetParamFormList();
		TextCnt.GetComponent<Text>().text = cnt.ToString();
	}

	private void SetButton(GameObject go , bool flg){
		if(flg){
			go.transform.FindChild("Text").GetComponent<Text>().text = "ON";
			go.GetComponent<Image>().color = Color.grey;
		}else{
			go.transform.FindChild("Text").GetComponent<Text>().text = "OFF";
			go.GetComponent<Image>().color = Color.white;
		}
	}

	private KamcordShareTargetParameter GetParamFormList(){
		KamcordShareTargetParameter p;
		// The array starts from a default set, and the chosen targets overwrite it from the front
		// in button order. With Facebook and Email on, slots 0 and 1 become FaceBook and Email,
		// while slots 2 and 3 keep MessageBox and NicoNicoBox.
		p.target = new Kamcord.ShareTarget[4]{
			Kamcord.ShareTarget.ShareSheet ,
			Kamcord.ShareTarget.FaceBook ,
			Kamcord.ShareTarget.MessageBox ,
			Kamcord.ShareTarget.NicoNicoBox };

		if(cnt <= 4){
			int i = 0;
			if(RadioList[0] == true){
				p.target[i++] = Kamcord.ShareTarget.FaceBook;
			}
			if(RadioList[1] == true){
				p.target[i++] = Kamcord.ShareTarget.ShareSheet;
			}
			if(RadioList[2] == true){
				p.target[i++] = Kamcord.ShareTarget.MessageBox;
			}
			if(RadioList[3] == true){
				p.target[i++] = Kamcord.ShareTarget.TwitterBox;
			}
			if(RadioList[4] == true) {
				p.target[i++] = Kamcord.ShareTarget.Email;
			}
			if(RadioList[5] == true){
				p.target[i++] = Kamcord.ShareTarget.NicoNicoBox;
			}
		}

		return p;
	}

	private int GetIndexFromTarget(Kamcord.ShareTarget target){
		// Any target not listed in the switch maps to index 0, the Facebook slot.
		int index = 0;
		switch(target){
			case Kamcord.ShareTarget.FaceBook :
				index = 0;
				break;
			case Kamcord.ShareTarget.ShareSheet :
				index = 1;
				break;
			case Kamcord.ShareTarget.MessageBox :
				index = 2;
				break;
			case Kamcord.ShareTarget.TwitterBox :
				index = 3;
				break;
			case Kamcord.ShareTarget.Email :
				index = 4;
				break;
			case Kamcord.ShareTarget.NicoNicoBox :
				index = 5;
				break;
		}
		return index;
	}

	public void CancelAct(){
		gameObject.SetActive(false);
	}

	public void OKAct(){
		// Only exactly four selected targets are accepted. Any other count shows the alert and
		// leaves the popup open.
		if(cnt != 4){
			TextAlert.SetActive(true);
		}else{
			(mParentMono as KamcordTest).SetParameter(mParam);
			gameObject.SetActive(false);
		}

	}

	public void ButtonAct(int tag){
		Debug.Log("ButtonAct " + tag);
		TextAlert.SetActive(false);

		// Button tags start at 1, so tag 1 flips RadioList[0].
		int i = tag-1;
		RadioList[i] = !RadioList[i];
		RefreshButtonOnOff();
	}
}
