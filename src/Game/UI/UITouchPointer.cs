// This script is for managing the pointer of hand pulling chara.

using UnityEngine;
using SolsaVex;

namespace Game.UI
{
    /// <summary>
    /// Pointer that follows the touch while a character is dragged, and hides when the touch ends.
    /// </summary>
    public class UITouchPointer : UIBaseBehaviour
    {
        enum STEP
        {
            IDLE,
            ACTIVE,
            RELEASE,
        }
        STEP step;
        Camera cam;
        // UI must contain to "UIRoot" for using right scaling.
        GameObject root;

        protected override void Awake()
        {
            base.Awake();

            step = STEP.IDLE;
            // Both objects must exist by name when Awake runs, or the lookups fail.
            cam = GameObject.Find( "UICamera" ).GetComponent<Camera>();
            root = GameObject.Find( "UIRoot" );
        }

        public void SetActive( CharaBehaviour chara )
        {
        }

        void Update()
        {
            switch ( this.step ) {
                case STEP.IDLE:
                    break;

                // Case of Touch move state. Move pointer following chara.
                case STEP.ACTIVE:
                    if ( InputManager.GetTouchCount() == 0 ) {
                        // If you released touch device,
                        // Player finish to move chara.
                        this.step = STEP.RELEASE;
                    }else {
                        // Move the pointer to the touch position.
                        Vector3 to_pos = cam.ScreenToWorldPoint( InputManager.GetTouchPosition() );
                        // Turns the touch point into UIRoot space so the pointer keeps the right
                        // UI scale. z is set to 10.
                        Vector3 inv_pos = root.transform.InverseTransformPoint( to_pos );
                        SetPosition( new Vector3( inv_pos.x , inv_pos.y , 10 ) );
                    }
                    break;

                // If you releaes touch device.
                case STEP.RELEASE:
                    // Delete pointer
                    SetActive( false );
                    this.step = STEP.IDLE;
                    break;
            }
        }
    }// class
}// namespace Game.UI
