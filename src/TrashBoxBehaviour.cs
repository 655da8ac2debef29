using SolsaVex;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// トラッシュボックスキャラクター挙動
/// </summary>
public class TrashBoxBehaviour : GameBehaviour
{
	#region Variable
	/// <summary> プレハブ名 </summary>
	[HideInInspector]
	public const string PREFAB_NAME = "Prefabs/Objects/";
	/// <summary> スプライトシート名 </summary>
	[HideInInspector]
	public const string SPRITE_SHEET_NAME = "Sprites/TrashBoxSheet";
	/// <summary> プレハブ名 </summary>
	[HideInInspector]
	public string prefabName { get; private set; }

	/// <summary> ステップ数 </summary>
	public int step;
	/// <summary> 掃除員の情報 </summary>
	public List<CharaBehaviour> Sweepers { get; private set; }
	/// <summary> 掃除員の入るべきディレクションの情報 </summary>
	public List<int> Dirs { get; private set; }
	/// <summary> ふたの開く時間 </summary>
	public float openTime;
	#endregion

	#region Instance method
	/// <summary>
	/// インスタンス生成
	/// </summary>
	/// <param name="parent_transform"></param>
	/// <param name="create_tile"></param>
	/// <param name="prefab_name"></param>
	/// <returns></returns>
	public static TrashBoxBehaviour Create( Transform parent_transform, Tile create_tile, string prefab_name )
	{
		// 自身の生成
		string spath = PREFAB_NAME + prefab_name + "/" + prefab_name;
		GameObject obj = SpriteBehaviour.Create( parent_transform, spath );
		Debug.Assert( obj != null );

		TrashBoxBehaviour trash_box = obj.AddComponent<TrashBoxBehaviour>();
		trash_box.Init( create_tile, prefab_name );
		return trash_box;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="tile"></param>
	protected void Init( Tile tile, string prefab_name )
	{
		Init( tile );
		// Both lists are created here so SetSweeper can add to them right after creation.
		Sweepers = new List<CharaBehaviour>();
		Dirs = new List<int>();
		SetPosition( tile.GetPosition().x, tile.GetPosition().y );
		this.prefabName = prefab_name;

		// 初期化処理に変更
		SingletonBehaviour<FSMManager>.Instance.ChangeState( this, "trash_box_init" );
	}

	/// <summary>
	/// ゴミのジャストでの座標調整
	/// </summary>
	/// <param name="x"></param>
	/// <param name="y"></param>
	public override void SetPosition( float x, float y )
	{
		// Bins sit at depth 49.9 plus the row, the same as furniture on that row and behind trash.
		SetPosition( new Vector3( x + 0.5f, y + 0.5f, GameDefine.DEPTH_FURNITURE + y ) );
	}

	/// <summary>
	/// IDから色名に変換
	/// </summary>
	/// <value></value>
	public string Color
	{
		get
		{
			switch( gameId ) {
			case 11:
				return "Red";
			case 12:
				return "Blue";
			case 13:
				return "Green";
			case 14:
				return "Yellow";
			default:
				return string.Empty;
			}
		}
	}
	#endregion
	/// <summary>
	/// 掃除員を登録
	/// </summary>
	/// <param name="chara"></param>
	/// <param name="dir"></param>
	public void SetSweeper( CharaBehaviour chara, int dir )
	{
		Sweepers.Add( chara );
		Dirs.Add( dir );
	}
}
