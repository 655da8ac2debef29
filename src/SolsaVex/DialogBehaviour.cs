/*
 * Adds a close callback to a UI element: Show stores the callback and shows the element, and Hide
 * hides it before passing the selected index, 0 by default, to that callback.
 */
using UnityEngine;

namespace SolsaVex
{
    public class DialogBehaviour : UIBaseBehaviour
    {
        public delegate void OnEventCallback(int selected = 0);

        public OnEventCallback   onClosed   = null; // 閉じる時のコールバック.

        /// <summary>
        /// ダイアログを表示する.
        /// </summary>
        /// <param name="closed">Closed.</param>
        public virtual void Show(OnEventCallback closed)
        {
            // Each Show replaces the previous callback. The callback is not cleared on Hide, so a
            // second Hide calls it again.
            onClosed = closed;
            Show(true);
        }

        /// <summary>
        /// ダイアログを非表示にする.
        /// </summary>
        public virtual void Hide(int selected = 0)
        {
            Show(false);
            if( onClosed != null ){
                onClosed(selected);
            }
        }


    }
}
