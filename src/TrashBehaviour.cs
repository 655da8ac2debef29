/*
 * Represents one trash piece on the grid. Create spawns the trash prefab, attaches this component,
 * places it on its tile and hands it to the FSM in state "trash_init". ThrowTrashBox plays an arc
 * from sweeper to trashBox with DOTween, so both must be set beforehand. ThrowTweenComplete hides
 * the piece, marks trashEnd and requests "trash_idle".
 */
using SolsaVex;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// ゴミ挙動クラス
/// </summary>
public class TrashBehaviour : GameBehaviour
{
	#region Const variable
	const string PREFAB_NAME = "Prefabs/Objects/Trash";
	const string SPRITE_SHEET_NAME = "Sprites/BgSheet";
	#endregion

	/// <summary> スプライト名 </summary>
	public string spriteName;
	/// <summary> 清掃員の情報 </summary>
	public CharaBehaviour sweeper;
	/// <summary> ゴミ箱の情報 </summary>
	public TrashBoxBehaviour trashBox;
	public int dir;
	public bool trashEnd;
	public float interval;

	/// <summary> ステップ数 </summary>
	public int step;
	/// <summary> スプライトの深さ(手前に表示するため設定) </summary>
	public float spriteDepth = GameDefine.DEPTH_TRASH;

	#region Instance method
	/// <summary>
	/// インスタンスの生成
	/// </summary>
	/// <param name="parent_transform"></param>
	/// <param name="create_tile"></param>
	/// <param name="sprite_name"></param>
	/// <returns></returns>
	public static TrashBehaviour Create( Transform parent_transform, Tile create_tile, string sprite_name )
	{
		// 自身の生成
		GameObject obj = SpriteBehaviour.Create( parent_transform, PREFAB_NAME );
		Debug.Assert( obj != null );

		// The component is added at runtime to a generic sprite prefab, so Init must run before
		// the object is used.
		TrashBehaviour trash = obj.AddComponent<TrashBehaviour>();
		trash.Init( create_tile, sprite_name );
		return trash;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	protected void Init( Tile tile, string sprite_name )
	{
		Init( tile );
		SetPosition( tile.GetPosition().x, tile.GetPosition().y );
		CreateSprite( sprite_name );
		spriteName = sprite_name;

		// 初期化処理に変更
		SingletonBehaviour<FSMManager>.Instance.ChangeState( this, "trash_init" );
	}

	/// <summary>
	/// スプライト作成
	/// </summary>
	public void CreateSprite( string sprite_name )
	{
		CreateSprite( SPRITE_SHEET_NAME, sprite_name );
	}

	/// <summary>
	/// ゴミのジャストでの座標調整
	/// </summary>
	/// <param name="x"></param>
	/// <param name="y"></param>
	public override void SetPosition( float x, float y )
	{
		// Offsets by 0.5 to centre in the cell, and depth grows with y. Tile (2,3) gives (2.5,
		// 3.5, spriteDepth + 3).
		SetPosition( new Vector3( x + 0.5f, y + 0.5f, spriteDepth + y ) );
	}

	/// <summary>
	/// IDから色名に変換
	/// </summary>
	/// <value></value>
	public string Color
	{
		get
		{
			// Trash ids 1–4 map to colours; trash boxes use 11–14 for the same colours.
			switch( gameId )
			{
			case 1:
				return "Red";
			case 2:
				return "Blue";
			case 3:
				return "Green";
			case 4:
				return "Yellow";
			default:
				return string.Empty;
			}
		}
	}

	public void ThrowTrashBox()
	{
		// スタート地点
		Vector3 start = new Vector3( sweeper.GetDrawPosition().x, sweeper.GetDrawPosition().y, 0 );
		// ゴール地点
		Vector3 goal = new Vector3( trashBox.GetDrawPosition().x, trashBox.GetDrawPosition().y, 0 );
		// 最も高い位置
		float tallest_poisition = ( start.y + goal.y + 64 ) * 0.5f;

		SetActive( true );
		SetDrawPosition( start );
		float time = 0.2f;
		// X and Z run linearly for 0.2 s. Y runs as two 0.1 s halves, rising with OutCubic then
		// falling with InCubic, which forms the arc. goal.z is always 0 here.
		cacheTransform.DOLocalMoveX( goal.x, time ).SetEase( Ease.Linear );
		cacheTransform.DOLocalMoveZ( goal.z, time ).SetEase( Ease.Linear );

		Sequence seq = DOTween.Sequence();
		seq.Append(
			cacheTransform.DOLocalMoveY( tallest_poisition, time * 0.5f ).SetEase( Ease.OutCubic )
		);
		seq.Append(
			cacheTransform.DOLocalMoveY( goal.y, time * 0.5f ).SetEase( Ease.InCubic )
		);
	}

	public void ThrowTweenComplete()
	{
		// trashEnd marks the throw done before the piece is hidden and idled.
		trashEnd = true;
		SetActive( false );
		requestState = "trash_idle";
	}
	#endregion

}
