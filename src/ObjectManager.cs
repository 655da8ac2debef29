/*
 * Singleton that owns every live character, trash and trash box and steps them each frame. Update
 * runs each object's state unless paused, then removes objects that request "request_die". Next it
 * creates trash queued by CreateTrashRequest, and last it applies state names requested on objects
 * through FSMManager. It also pools combination effects, tracks the active character with the
 * previous one, and spreads route counts to all characters.
 */
using UnityEngine;
using System.Collections.Generic;
using SolsaVex;

public class ObjectManager : SolsaVex.SingletonBehaviour<ObjectManager> {
	/// <summary>
	/// Queued trash creation: a tile and sprite sheet name held until the next Update builds the
	/// trash.
	/// </summary>
	public class TrashRequest {
		public	TrashRequest( Tile _tile , string _sprite ) {
			tile		= _tile;
			spriteName	= _sprite;
		}
		public Tile		tile;
		public string	spriteName;
	}
	public	enum TYPE{
		PLAY,
		MOVE_PAUSE,
		PAUSE,
	};

	/// <summary>
	/// Static, so ids keep counting across instances. The first call returns 0, because the value
	/// is read before the increment.
	/// </summary>
	static int				uniqID;
	List<TrashRequest>	TrashRequests;
	/// <summary>
	/// True for both MOVE_PAUSE and PAUSE; it stops the per-object state updates in _updateState.
	/// </summary>
	bool				pause;
	/// <summary>
	/// Pools of effects that are reused once their animation has ended.
	/// </summary>
	List<AnimationBehaviour>	combinations = new List<AnimationBehaviour>();
	List<AnimationBehaviour>	tutorialCombinations = new List<AnimationBehaviour>();

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public ObjectManager(){
		// The lists are created when the component is constructed, so they exist before Awake or
		// any Create call.
		charas		= new List<CharaBehaviour>();
        trashes		= new List<TrashBehaviour>();
        TrashBoxes  = new List<TrashBoxBehaviour>();
		moveSpeed = 1.0f;
	}

	[HideInInspector]
	public List<CharaBehaviour> charas    { get; private set; }
	[HideInInspector]
    public List<TrashBehaviour> trashes   { get; private set; }
	[HideInInspector]
    public List<TrashBoxBehaviour> TrashBoxes { get; private set; }

	[HideInInspector]
	public CharaBehaviour activeChara    { get; set; }
	[HideInInspector]
	public CharaBehaviour activeCharaLog { get; set; }


	public int GetUniqID()
	{
		return uniqID++;
	}

	public float moveSpeed { get; set; }
	/// <summary>
	/// 開始前処理
	/// </summary>
	public void Awake(){
		if (this != SingletonBehaviour<ObjectManager>.Instance) {
			// Only this component is destroyed, not its GameObject, when another instance is
			// already the singleton.
			Object.Destroy( this );
			return;
		}
	}

	/// <summary>
	/// キャラクター作成
	/// </summary>
	public CharaBehaviour CreateChara(Tile create_tile, string prefab_name, int length)
	{
		CharaBehaviour chara = CharaBehaviour.CreateChara(transform, create_tile, prefab_name, length);
		charas.Add(chara);
		return chara;
	}

	/// <summary>
	/// ゴミを作成
	/// </summary>
	public TrashBehaviour CreateTrash(Tile create_tile, string sprite_sheet_name)
	{
		TrashBehaviour trash = TrashBehaviour.Create(transform, create_tile, sprite_sheet_name);
		trashes.Add(trash);
		// The tile keeps a link back to its trash; CreateTrashBox does the same for boxes.
		create_tile.trash = trash;
		return trash;
	}

	/// <summary>
	/// ゴミ箱を作成
	/// </summary>
	public TrashBoxBehaviour CreateTrashBox(Tile create_tile, string prefab_name)
    {
        TrashBoxBehaviour TrashBox = TrashBoxBehaviour.Create(transform, create_tile, prefab_name);
        TrashBoxes.Add(TrashBox);
        create_tile.trashBox = TrashBox;
        return TrashBox;
    }

    public void CreateTrashRequest( Tile create_tile, string sprite_sheet_name ){
		// The list is created on first use. Requests wait here until _checkCreate runs in the next
		// Update.
		if( TrashRequests == null ){
			TrashRequests = new List<TrashRequest>();
		}
		TrashRequests.Add( new TrashRequest( create_tile , sprite_sheet_name)  );
    }

	/// <summary>
	/// キャラクター入れ替えの際にエフェクトを再生
	/// </summary>
	public void CreateCombinationEffect(Vector3 position){
		// The first effect whose animation has ended is moved and replayed. A new effect is added
		// only when every pooled one is still playing.
		foreach (AnimationBehaviour combination in combinations){
			if (true == combination.isAnimationEnd){
				combination.transform.localPosition = position;
				combination.SetAnimation( "Play", true );
				return;
			}
		}

		AnimationBehaviour effect = AnimationBehaviour.CreateAnimation( transform, "Prefabs/Objects/Combination/Combination" );
		effect.transform.localPosition = position; 
		effect.SetAnimation( "Play", true );
		combinations.Add( effect );
	}
	/// <summary>
	/// チュートリアル用のキャラクター入れ替えのエフェクトを再生
	/// </summary>
	public void CreateTutorialCombinationEffect(CharaBehaviour chara){
		// The position is the character's spin pivot, with z one above its draw depth. New effects
		// are parented to the character's parent in a separate pool.
		Vector3 position = new Vector3( chara.spinPivot.x, chara.spinPivot.y, chara.GetDrawPosition().z + 1);
		foreach (AnimationBehaviour combination in tutorialCombinations){
			if (true == combination.isAnimationEnd){
				combination.transform.localPosition = position;
				combination.SetAnimation( "Play", true );
				return;
			}
		}
		AnimationBehaviour effect = AnimationBehaviour.CreateAnimation(chara.transform.parent.transform, "Prefabs/Objects/Combination/Combination" );
		effect.transform.localPosition = position; 
		effect.SetAnimation( "Play", true );
		tutorialCombinations.Add( effect );
	}

	public void DeleteTutorialCombinationEffect(){
		// Effects are deactivated but stay in the list, so later calls can still pick them for
		// reuse.
		for (int i = tutorialCombinations.Count - 1; 0 <= i; --i){
			tutorialCombinations[i].SetActive(false);
		}
	}



	/// <summary>
	/// ゴミ箱のあるタイルを掃除
	/// </summary>
	public void ClearDustFloor()
	{
        foreach (TrashBoxBehaviour box in TrashBoxes)
        {
            // Boxes without a current tile are skipped.
            if (box.currentTile != null)
            {
                box.currentTile.Clean();
            }
        }
	}

	/// <summary>
	/// アニメーション更新
	/// </summary>
	public void Pause( TYPE type ){
		// MOVE_PAUSE stops state updates but leaves character animations running; PAUSE stops
		// both.
		pause = type != TYPE.PLAY;
		switch( type ){
		case TYPE.PLAY:
			_animationPause( false );
			break;
		case TYPE.MOVE_PAUSE:
			_animationPause( false );
			break;
		case TYPE.PAUSE:
			_animationPause( true );
			break;
		}
	}

	/// <summary>
	/// アクティブ移動経路更新
	/// </summary>
	public void SetActiveRoute( CharaBehaviour active_chara ) {
		// Every character's route is switched off first, so at most one route stays active.
		// Passing null leaves all routes off and the route count unchanged.
		foreach (CharaBehaviour chara in charas) {
			if( chara != null ){
				chara.SetActiveRoute(false);
			}
		}
		// 前回のキャラ情報を保持
		activeCharaLog = activeChara;
		activeChara = active_chara;
		if (null != active_chara) {
			active_chara.SetActiveRoute(true);
			SetRouteCount( active_chara.routeInfos.Count );
		}
	}

	public void SetRouteCount( int count ) {
		foreach( CharaBehaviour chara in charas ){
			if( chara != null ){
				// Each character gets the active route's count, not only the active one.
				chara.SetRouteCount( count );
			}
		}
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	void Update () {
		// Order matters here. Deaths requested during state updates are removed in the same frame,
		// before queued trash is created. State change requests are applied last, so objects
		// removed this frame are never switched.
		_updateState( );
		_checkDestory();
		_checkCreate();

		_checkChangeState();
	}

	/// <summary>
	/// ステート別更新処理
	/// </summary>
	void _updateState(){

		if( pause == false ){
			foreach( CharaBehaviour data in charas ){
				if( data.state != null ){
					data.state.OnUpdate( data );
				}
			}

			foreach( TrashBehaviour data in trashes ){
				if( data.state != null ){
					data.state.OnUpdate( data );
				}
			}

            foreach (TrashBoxBehaviour data in TrashBoxes )
            {
                if (data.state != null)
                {
                    data.state.OnUpdate(data);
                }
            }

		}
	}

	/// <summary>
	/// 削除要求のあるキャラクターを削除
	/// </summary>
	void _checkDestory(){
		// The loop runs backward so removing an entry does not skip the next one. Trash boxes are
		// not checked in this pass.
		for( int i = charas.Count - 1 ; 0 <= i; --i ){
			CharaBehaviour chara = charas[i];
			// 削除要求がある時は削除
			if( chara.requestState == "request_die" ){
				charas.Remove( chara );
				chara.SelfDestroy();
			}
		}

		for (int i = trashes.Count - 1; 0 <= i; --i) {
			TrashBehaviour trash = trashes[i];
			// 削除要求がある時は削除
			if (trash.requestState == "request_die") {
				trashes.Remove(trash);
				trash.SelfDestroy();
			}
		}
	}

	void _checkCreate(){
		if( TrashRequests != null ){
			foreach( TrashRequest requestData in TrashRequests ) {
				TrashBehaviour trash = CreateTrash( requestData.tile, requestData.spriteName );
				// Every queued trash gets the red game id whatever its sprite. The queue is
				// emptied after all of them are built.
				trash.gameId = GameDefine.TRASH_GAME_ID_RED;
			}
			TrashRequests.Clear();
		}
	}

	/// <summary>
	/// キャラクターのステートをチェック
	/// </summary>
	void _checkChangeState(){
		foreach( CharaBehaviour chara in charas ){
			// Only names FSMManager has registered are applied and cleared. Any other value, the
			// empty string included, stays on the object and is checked again every frame.
			if( SingletonBehaviour<FSMManager>.Instance.IsState( chara.requestState ) ){
				Debug.Log("requestState["+ chara.requestState +"]");
				SingletonBehaviour<FSMManager>.Instance.ChangeState( chara, chara.requestState );
				chara.requestState = string.Empty;
			}
		}

		foreach( TrashBehaviour trash  in trashes ){
			if( SingletonBehaviour<FSMManager>.Instance.IsState( trash.requestState ) ){
				Debug.Log("requestState["+ trash.requestState +"]");
				SingletonBehaviour<FSMManager>.Instance.ChangeState( trash, trash.requestState );
				trash.requestState = string.Empty;
			}
		}

        foreach (TrashBoxBehaviour box in TrashBoxes)
        {
            if (SingletonBehaviour<FSMManager>.Instance.IsState(box.requestState))
            {
				Debug.Log("requestState["+ box.requestState +"]");
				SingletonBehaviour<FSMManager>.Instance.ChangeState(box, box.requestState);
                box.requestState = string.Empty;
            }
        }
	}

	void _animationPause( bool sw ){
		// Only characters are paused here; trash and trash boxes are not.
		foreach( CharaBehaviour chara in charas ){
			chara.AnimationPause( sw );
		}
	}
}
