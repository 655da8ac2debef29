/*
 * Shows the number of frames counted per second on a UILabel on the same object, updating once a
 * second.
 */
using UnityEngine;

public class FpsCounter : MonoBehaviour {

    int frameCount = 0;
    float nextTime = 0;
    UILabel label = null;

	void Start () {
        nextTime = Time.time + 1.0f;
        label = this.GetComponent<UILabel>();
	}
	
	void Update () {
        frameCount ++;
        if( Time.time >= nextTime ) {
            label.text = frameCount.ToString();
            frameCount = 0;
            // nextTime advances by exactly one second, so the window boundaries stay fixed even
            // when a frame overshoots.
            nextTime ++;
        }
	}
}
