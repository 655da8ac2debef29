/*
 * Runs the per-stage tutorial. Play either opens the TutorialDialog board for stages in
 * TutorialDialog.TutorialStages or, for stages 1 and 7, starts a hand sprite looping along a tile
 * path. While a step waits for the player, targetGameID narrows what IsSelectable accepts. Update
 * watches each registered path: once every tile on it holds route info and no touch is down, it
 * removes the hand and runs the path's callback. EnableButton hooks an NGUI button so that OnClick
 * runs a one-shot delegate for it.
 */
using UnityEngine;
using System.Collections.Generic;
using SolsaVex;
using BrateNor;
using DG.Tweening;

public class Tutorial : SingletonBehaviour<Tutorial>
{
	public	delegate	void		ButtonDelegate();
	public	delegate	void		HandDelegate();

	protected	class	ButtonRegist
	{
		public	string		name;
		public	ButtonDelegate	buttonDelegate;
	}

	/// <summary>
	/// One hand-trace demonstration: its looping sprite, the tiles it visits in order, and the
	/// callback Update runs once all of those tiles have route info.
	/// </summary>
	protected	class	HandRegist
	{
		public	HandDelegate	handDelegate;
		public	GameObject		handSprite;
		public	List<Tile>		tiles	= new List<Tile>();
	}

	private	const	float		HAND_TRACE_TIME			= 0.3f;
	private	const	float		DEFAULT_CAMERA_SIZE		= 5;

	public			bool				isPlay;
	/// <summary>
	/// The game ID the player is limited to during a step, where -1 lifts the limit.
	/// CreateHandTrace sets it from the z of the first tile position.
	/// </summary>
	public			int					targetGameID;
	private			GameObject			handTapSprite;
	public			TutorialDialog		tutorialDialog;

	private			List<ButtonRegist>	buttonRegists	= new List<ButtonRegist>();
	private			List<HandRegist>	handRegists		= new List<HandRegist>();

	// 選択可能かどうか
	public	bool	IsSelectable(int game_id)
	{
		// Outside a tutorial, or with no target set, every game ID is selectable. Otherwise only
		// the target is, so targetGameID 100 accepts only 100.
		if (isPlay == false) {
			return true;
		}
		if (targetGameID == -1) {
			return true;
		}
		if (game_id == targetGameID) {
			return true;
		}
		return false;
	}

//------------------------------------------------------------------------------

	public void Awake()
	{
		if (this != Instance) {
			Destroy(this);
			return;
		}
	}

	// チュートリアル開始
	// @return true	 : チュートリアルが発生した
	//		   false : チュートリアルが発生しなかった
	public	bool	Play(int stage_index)
	{
		targetGameID	= -1;
		isPlay			= false;

		// Dialog tutorials are the only case that returns true. The hand-trace stages set isPlay
		// but still return false.
		if (TutorialDialog.TutorialStages.Contains(stage_index)) {
			isPlay = true;
			CreateTutorialDialog(stage_index,()=>{
				TileEffectManager.Instance.scale = 1.0f;
			});
			return true;
		}

		switch (stage_index) {
			// ステージ1
			case 1:
				{
					isPlay = true;
					Vector3[]	tile_positions = new Vector3[] {
						new Vector3(0, 5, 1),
						new Vector3(0, 0, 1),
					};
					// Stage 1 traces from (0,5) to (0,0), and the z values give target ID 1. When
					// that is done, the target becomes 100 and a tap hand is placed 25 left and
					// 140 up from StartButton's position plus its parent's. Pressing StartButton
					// removes the hand and clears the target.
					CreateHandTrace(tile_positions,()=>{
						targetGameID	= 100;

						Transform		cacheTransform	= GameObject.Find("StartButton").transform;
						CreateHandTap(cacheTransform.localPosition + cacheTransform.parent.transform.localPosition + new Vector3(-25, 140));

						EnableButton("StartButton", ()=>{
							DeleteHandTap();
							targetGameID = -1;
						});
					});
					return false;
				}

			// ステージ7
			case 7:
				{
					isPlay = true;
					Vector3[]	tile_positions = new Vector3[] {
						new Vector3(0, 3, 1),
						new Vector3(0, 2, 1),
						new Vector3(2, 2, 1),
						new Vector3(2, 3, 1),
						new Vector3(1, 3, 1),
						new Vector3(1, 0, 1),
					};
					// Stage 7 has a six-tile path with target ID 1, and the target is cleared when
					// that path is done.
					CreateHandTrace(tile_positions,()=>{
						DeleteHandTap();
						targetGameID = -1;
					});
					return false;
				}
		}

		return false;
	}

	public	void	DisableButton(string button_name)
	{
		ToggleButton	t = GameObject.Find(button_name).GetComponent<ToggleButton>();
		t.Set(ToggleButton.State.Disable);
	}

	public	void	EnableButton(string button_name, ButtonDelegate button_delegate)
	{
		ToggleButton	t = GameObject.Find(button_name).GetComponent<ToggleButton>();
		// The toggle is set to Normal even without a delegate. Only a non-null delegate adds an
		// OnClick hook, called by method name, and a registration.
		t.Set(ToggleButton.State.Normal);

		UIButton	button = getButton(button_name);
		if (button == null) {
			return;
		}

		if (button_delegate != null) {
			EventDelegate	d		= new EventDelegate();
			d.target				= this;
			d.methodName			= "OnClick";
			button.onClick.Add(d);

			ButtonRegist	regist	= new ButtonRegist();
			regist.name				= button_name;
			regist.buttonDelegate	= button_delegate;
			buttonRegists.Add(regist);
		}
	}

	public	void	OnClick()
	{
		// UIButton.current is the button NGUI is dispatching for. The first registration with that
		// name runs once. Then every hook aimed at this component is removed from that button and
		// the registration is dropped.
		for (int j = 0; j < buttonRegists.Count; ++j) {
			ButtonRegist	regist = buttonRegists[j];
			if (UIButton.current.name != regist.name) {
				continue;
			}

			regist.buttonDelegate();

			UIButton	button	= getButton(regist.name);
			for (int i = 0; i < button.onClick.Count; ++i) {
				if (button.onClick[i].target == this) {
					button.onClick.RemoveAt(i);
				}
			}

			buttonRegists.RemoveAt(j);
			break;
		}
	}

	private	UIButton	getButton(string button_name)
	{
		GameObject	button_object = GameObject.Find(button_name);
		Debug.Assert(button_object != null);

		UIButton	button = button_object.GetComponent<UIButton>();
		Debug.Assert(button != null);

		return button;
	}

	public void CreateHandTrace(Vector3[] tile_positions, HandDelegate hand_delegate)
	{
		List<Tile> tiles = new List<Tile>();
		foreach (Vector3 position in tile_positions) {
			tiles.Add(TileManager.Instance.GetTile(position));
		}

		HandRegist	regist	= new HandRegist();
		foreach (Tile tile in tiles) {
			regist.tiles.Add(tile);
		}
		regist.handDelegate	= hand_delegate;
		regist.handSprite	= SpriteBehaviour.Create(base.transform, "Prefabs/Objects/TutorialHand");
		// tile_positions must hold at least one entry, since its first z becomes the target ID.
		targetGameID		= (int)tile_positions[0].z;

		handRegists.Add(regist);
		playHand(regist);
	}

	private void playHand(HandRegist regist)
	{
		regist.handSprite.transform.localPosition = new Vector3(regist.tiles[0].GetDrawPosition().x + 0.32f,
																regist.tiles[0].GetDrawPosition().y + 0.32f,
																10
															);

		// Every segment lasts HAND_TRACE_TIME times the distance between the first and last tiles,
		// not the length of that segment.
		float								length			= Math.Vector3Length(regist.tiles[0].GetPosition() - regist.tiles[regist.tiles.Count - 1].GetPosition());
		DG.Tweening.Sequence				sequence		= DG.Tweening.DOTween.Sequence();

		foreach (Tile tile in regist.tiles) {
			sequence.Append(regist.handSprite.transform.DOLocalMove(new Vector3(tile.GetDrawPosition().x + 0.32f,
																				tile.GetDrawPosition().y + 0.32f,
																				10
																			),
																HAND_TRACE_TIME * length
															)
						);
		}
		sequence.SetLoops(-1);
	}

	private	void deleteHand(HandRegist regist)
	{
		// KillAll stops every DOTween tween, not only this hand's sequence.
		DG.Tweening.DOTween.KillAll();
		Destroy(regist.handSprite);
	}

	public	void	CreateHandTap(Vector3 position)
	{
		handTapSprite = SpriteBehaviour.Create(GameObject.Find("UICamera").transform, "Prefabs/NGUI/TutorialHand");
		handTapSprite.transform.localScale		= Vector3.one;
		handTapSprite.transform.localPosition	= position;
	}

	public	void	DeleteHandTap()
	{
		Destroy(handTapSprite);
	}

	public	void	CreateTutorialDialog(int stage_index, TutorialDialog.OnEventCallback callback = null)
	{
		// zoomScale is the camera's orthographic size over 5, so a size of 7.5 gives 1.5. The
		// dialog and the tile effects use it until the close callback puts both back to 1.
		float	zoomScale	= Camera.main.GetComponent<Camera>().orthographicSize / DEFAULT_CAMERA_SIZE;
		tutorialDialog.transform.localScale		= new Vector3(zoomScale, zoomScale, 1);
		TileEffectManager.Instance.scale		= zoomScale;

		// Androidの戻るボタンでダイアログを閉じる
		GarvevikSystem.Instance.SetAndroidBackKeyAction(()=>{
			tutorialDialog.OnClickClose();
		});

		tutorialDialog.SetActive(true);
		tutorialDialog.Create(stage_index, ()=>{
			tutorialDialog.transform.localScale		= Vector3.one;
			TileEffectManager.Instance.scale		= 1;
			ObjectManager.Instance.DeleteTutorialCombinationEffect();

			if (callback != null) {
				callback();
			}
		});
	}

	private	void Start()
	{
		tutorialDialog.SetActive(false);
	}

	private void Update()
	{
		if (InputManager.GetTouchCount() != 0) {
			return;
		}

		// The loop walks backwards so that RemoveAt does not skip an entry. The hand is deleted
		// before its callback runs, so tweens the callback starts are not killed by KillAll.
		for (int j = handRegists.Count - 1; 0 <= j; --j) {
			bool	is_clear = true;

			HandRegist	regist	= handRegists[j];
			foreach (Tile tile in regist.tiles) {
				if (tile.GetRouteInfoCount(null) == 0) {
					is_clear = false;
					break;
				}
			}

			if (is_clear) {
				deleteHand(handRegists[j]);
				handRegists[j].handDelegate();
				handRegists.RemoveAt(j);
			}
		}
	}
}
