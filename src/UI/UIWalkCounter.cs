/*
 * Shows a count label with a background sprite in one of three states. HIDE deactivates it; NORMAL
 * shows it dimmed and smaller and scales its parent by the main camera's orthographic size; ACTIVE
 * shows it at full size with the parent at scale 1. Start puts it in NORMAL, and setting a count
 * reactivates it.
 */
using UnityEngine;
using SolsaVex;
using Data;

namespace UI
{
    public class UIWalkCounter : UIBaseBehaviour
    {
        /// <summary>
        /// 状態
        /// </summary>
        public enum STATE
        {
            HIDE,
            NORMAL,
            ACTIVE
        }

        private const float OFFSET_X = 30f;
        private const float OFFSET_Y = 95f;

        public CharaBehaviour parentChara;
        
        [SerializeField]
        private UILabel textLabel;
        [SerializeField]
        private UISprite backSprite;


        protected override void Awake()
        {
            base.Awake();
        }

        void Start()
        {
            SetState(STATE.NORMAL);
        }

        /// <summary>
        /// 状態を設定する
        /// </summary>
        /// <param name='state'>状態</param>
        public void SetState(STATE state)
        {
            switch (state)
            {
                case STATE.HIDE:
                    this.SetActive(false);
                    break;
                case STATE.NORMAL:
                    this.SetActive(true);
                    this.disp(false);
                    Camera camera = Camera.main;
                    // The parent's scale falls linearly with the camera size: scale = 1 + 2/15 ×
                    // (7 − size), so size 7 gives 1, size 10 gives 0.6 and size 4 gives 1.4.
                    float cameraSize = camera.orthographicSize;
                    // 停止時　horizontal : vertical = 10 : 15 - 20 : 30
                    float scale = -2f/15f* cameraSize + 1f + 2f/15f * 7f;
                    // The scale goes on the parent, so everything under it is resized too; ACTIVE
                    // resets it to 1.
                    base.transform.parent.localScale    = new Vector3( scale , scale , scale );
                    base.transform.localPosition        = new Vector3( OFFSET_X , OFFSET_Y , 0);
                    break;
                case STATE.ACTIVE:
                    this.SetActive(true);
                    this.disp(true);
                    base.transform.parent.localScale    = new Vector3(1f, 1f, 1f);
                    base.transform.localPosition        = new Vector3(OFFSET_X, OFFSET_Y, 0);
                    break;
            }
        }
        /// <summary>
        /// カラーを設定する
        /// </summary>
        /// <param name='col'>カラー</param>
        public void SetColor(Color col)
        {
            this.textLabel.color = col;
        }

        /// <summary>
        /// 表示の切り替え
        /// </summary>
        private void disp(bool sw)
        {
            // True gives font size 30 and full opacity, false gives 24 and alpha 0.6; a missing
            // sprite or label is skipped.
            const int FONT_SIZE_DISP    = 30;
            const int FONT_SIZE_NON     = 24;
            const float ALPHA_DISP      = 1f;
            const float ALPHA_NON       = 0.6f;
            int fontSize        = FONT_SIZE_DISP;
            float alpha         = ALPHA_DISP;
            if(sw == false)
            {
                fontSize = FONT_SIZE_NON;
                alpha = ALPHA_NON;
            }
            if(backSprite != null)
            {
                backSprite.alpha        = alpha;
            }
            if(textLabel != null)
            {
                textLabel.fontSize      = fontSize;
                textLabel.alpha         = alpha;
            }
        }

        /// <summary>
        /// カウントを設定する
        /// </summary>
        /// <param name='val'>カウント</param>
        public void SetCount(int val)
        {
            // Setting a count also reactivates the counter, even after HIDE.
            this.SetActive(true);
            this.textLabel.text = val.ToString();
        }
    }
}
