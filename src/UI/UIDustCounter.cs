/*
 * Shows a dust count and a dust sprite for its parentChara; Start hides it, and SetState switches
 * it between hidden and displayed.
 */
using UnityEngine;

namespace UI
{
	public class UIDustCounter : SolsaVex.UIBaseBehaviour {
	
		public enum STATE
		{
			HIDE = 0,
			DISP,
		}

		public CharaBehaviour parentChara;


		[SerializeField]private UILabel textLabel;
		[SerializeField]new private UISprite backSprite;
		[SerializeField]new private UISprite dustSprite;

		protected override void Awake()
		{
			base.Awake();
		}

		void Start()
		{
			SetState( STATE.HIDE );
		}

		public void SetState( STATE state )
		{
			switch (state)
			{
				case STATE.HIDE:
					// Hiding rewinds every tween and sets AnimationGroup to -1 before deactivating
					// the object.
					foreach( var v in tweens )v.ResetToBeginning();
					AnimationGroup = -1;
					SetActive(false);
				break;
			
				case STATE.DISP:
					if( ! IsPlay() )
						Show( true );
					else
						Play(1);
					break;
			}
		}

		public void SetCount( int val )
		{
			textLabel.text = val.ToString();
		}

		public void SetSprite( int type )
		{
			// Type 3 selects the sprite named Trash3.
			dustSprite.spriteName = ( "Trash" + type.ToString() );
		}
	}
}
