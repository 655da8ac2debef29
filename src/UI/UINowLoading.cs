/*
 * Animates a loading label by cycling it through zero to three dots.
 */
using UnityEngine;
using SolsaVex;

namespace UI
{
	public class UINowLoading : SystemBehaviour
	{
		private int count;
		private float time;
		private float INTERVAL = 0.1f;

		// Use this for initialization
		private void Start ()
		{
			base.GetComponent<UILabel>().text = string.Empty;

			time = INTERVAL;
			count = 0;
		}
	
		// Update is called once per frame
		private void Update ()
		{
			time -=  Time.deltaTime;

			if (time <= 0f) {
				time = INTERVAL;
				
				// count runs 0, 1, 2, 3, 0 and so on, so each 0.1 second step adds a dot and the
				// fourth step empties the label.
				count = (count + 1) % 4;
				
				string text = string.Empty;

				for (int i = 0; i < count; i++) {
					text += ".";
				}

				base.GetComponent<UILabel> ().text = text;
			}
		}
	}
}
