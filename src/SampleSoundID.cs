using UnityEngine;

/// <summary>
/// The definition of sound id for SoundManager
/// </summary>
public class SampleSoundID : MonoBehaviour, IInitializable {

	/// <summary>
	/// SampleScene casts these to int for SoundManager. Numbering starts at 1.
	/// </summary>
	public enum BGM_ID {
		TITLE = 1,		
		MAIN,		
		MAX,
	}
	
	public enum SE_ID {
		TOUCH = 1, 		
		MEET,		
		MAX,

	}
	
	public void Init() {
	}
}
