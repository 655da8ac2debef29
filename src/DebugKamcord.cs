/*
 * Toggles Kamcord recording from a single button: the first press starts recording and shows the
 * fade, and the next stops it, sets the video title and hides the fade.
 */
using UnityEngine;
using SolsaVex;

public class DebugKamcord : SystemBehaviour {
	[SerializeField] GameObject fade;
	[SerializeField] UILabel label;

	private int step;
	private int count;


	// Use this for initialization
	void Start () {
		step = 0;
		count = 0;
		fade.SetActive(false);
		label.text = "0";
	
	}
	
	// Update is called once per frame
	void Update () {
		// While recording, the label counts frames.
		if (0 < step) {
			count++;
			label.text = count.ToString();
		}
	}

	public void OnClick() {
		switch (UIButton.current.name) {
			case "KamcordButton":
				// The count restarts on every press.
				count = 0;
				if (step == 0) {
					step = 1;
					fade.SetActive(true);
					Kamcord.StartRecording();
				} else if(step == 1) {
					Kamcord.StopRecording();
					Kamcord.SetVideoTitle("ルームスイーパ");
					step = 0;
					fade.SetActive(false);
				}
			break;
		}
	}
}
