/*
 * Option screen whose only action loads TitleScene through a half-second ColorFadeTransition when
 * back is pressed.
 */
using UnityEngine;
using BrateNor;
using SolsaVex;

namespace Game.Scene
{
	public class OptionScene : SystemBehaviour
	{
		void Awake()
		{
		}

		// Use this for initialization
		void Start()
		{
		}

		public void OnClickBack()
		{
			SceneManager.Instance.Load("TitleScene", 0.5f, "ColorFadeTransition");
		}
	}
}
