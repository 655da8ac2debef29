using UnityEngine;

namespace SolsaVex
{
	/// <summary>
	/// Scene changes with a screen fade. The fade is only its timing here (nothing is drawn):
	/// Load fades out for the given seconds, then loads the scene; the new scene calls FadeIn.
	/// </summary>
	public class SceneManager : SingletonBehaviour<SceneManager>
	{
		float fadeTime = 0;		// seconds left of the fade under way
		string nextScene = null;	// loaded when the fade-out ends

		void Awake()
		{
			if(this != Instance){
				Destroy(this);
				return;
			}
			DontDestroyOnLoad(gameObject);
		}

		public void Load(string scene, float time = 0, string transition = null)
		{
			nextScene = scene;
			fadeTime = time;
			if(fadeTime <= 0){
				loadNext();
			}
		}

		public void FadeIn(float time, string transition)
		{
			fadeTime = time;
		}

		public bool IsFading()
		{
			return 0 < fadeTime || nextScene != null;
		}

		void Update()
		{
			if(fadeTime <= 0){
				return;
			}
			fadeTime -= Time.deltaTime;
			if(fadeTime <= 0 && nextScene != null){
				loadNext();
			}
		}

		void loadNext()
		{
			var scene = nextScene;
			nextScene = null;
			fadeTime = 0;
			Application.LoadLevel(scene);
		}
	}
}
