using System;
using UnityEngine;
using DG.Tweening;

namespace SolsaVex
{
	/// <summary>
	/// A scroll view paged sideways: its children are the pages, page n at x = n * pageWidth, and
	/// showing page n puts this object at x = -n * pageWidth. A finger dragged sideways moves it;
	/// on release it scrolls to the next page if dragged over a quarter of the screen, else back.
	/// </summary>
	public class Paging : MonoBehaviour
	{
		const float DRAG_START = 10f;	// screen pixels a finger moves before it drags
		const float MOVE_TIME = 0.3f;	// seconds of a scroll to a page

		public float pageWidth = 640f;
		public bool scrollLock = false;	// no new drag starts while locked
		public bool dragging { get; private set; }

		Action<int> pagedCallback = null;
		Action<int> pagingStartCallback = null;
		int page = 0;
		bool touching = false;
		bool moving = false;
		float touchStartX;
		float startX;

		/// <summary>
		/// Called with the page when a scroll has reached it.
		/// </summary>
		public void SetPagedCallback(Action<int> callback)
		{
			pagedCallback = callback;
		}

		/// <summary>
		/// Called with the current page when a scroll or a drag starts.
		/// </summary>
		public void SetPagingStartCallback(Action<int> callback)
		{
			pagingStartCallback = callback;
		}

		/// <summary>
		/// Shows the page at once, with no callback.
		/// </summary>
		public void Set(int page)
		{
			this.page = clamp(page);
			var pos = transform.localPosition;
			transform.localPosition = new Vector3(-this.page * pageWidth, pos.y, pos.z);
		}

		public void Move(int page)
		{
			if(pagingStartCallback != null){
				pagingStartCallback(this.page);
			}
			scroll(page);
		}

		int clamp(int page)
		{
			return Mathf.Clamp(page, 0, Mathf.Max(0, transform.childCount - 1));
		}

		void scroll(int page)
		{
			this.page = clamp(page);
			moving = true;
			transform.DOLocalMoveX(-this.page * pageWidth, MOVE_TIME).OnComplete(() => {
				moving = false;
				if(pagedCallback != null){
					pagedCallback(this.page);
				}
			});
		}

		void Update()
		{
			if(Input.touchCount == 0){
				return;
			}
			var touch = Input.GetTouch(0);
			float dx = touch.position.x - touchStartX;
			switch(touch.phase){
			case TouchPhase.Began:
				touching = !scrollLock && !moving;
				touchStartX = touch.position.x;
				startX = transform.localPosition.x;
				break;

			case TouchPhase.Moved:
				if(!touching){
					break;
				}
				if(!dragging && DRAG_START <= Mathf.Abs(dx)){
					dragging = true;
					if(pagingStartCallback != null){
						pagingStartCallback(page);
					}
				}
				if(dragging){
					var pos = transform.localPosition;
					transform.localPosition = new Vector3(startX + dx * pageWidth / Screen.width, pos.y, pos.z);
				}
				break;

			case TouchPhase.Ended:
			case TouchPhase.Canceled:
				touching = false;
				if(!dragging){
					break;
				}
				dragging = false;
				if(dx <= -Screen.width / 4f){
					scroll(page + 1);
				}else if(Screen.width / 4f <= dx){
					scroll(page - 1);
				}else{
					scroll(page);
				}
				break;
			}
		}
	}
}
