/*
 * Base for grid objects that keep a logical position in tile units apart from their drawn
 * position, and that carry a current state. SetPosition stores the logical position and draws it
 * scaled by tile size and the pixel-to-unit factor. SetDrawPosition moves only the drawing and
 * leaves GetPosition unchanged.
 */
using UnityEngine;
using SolsaVex;

public class GameBehaviour : AnimationBehaviour
{
	[SerializeField]
	public int      moveDir;
	[SerializeField]
	public int      animationDir;
    [SerializeField]                    
    public Tile     currentTile;

    [SerializeField]
    public BaseFSM  state;              // 状態
    [SerializeField]
    public string   requestState;       // 次状態へのリクエスト
    
    [SerializeField]
    public int      uniqId;
    
    [SerializeField]
    public int      gameId;
    
    public bool     isTitle = false;

	[SerializeField]
	protected Vector3 _dataPosition=new Vector3();



    public static GameBehaviour CreateGame(Transform parent_transform,Tile create_tile,string prefab) {
        // 生成
		GameObject go = SpriteBehaviour.Create(parent_transform,prefab);
        Debug.Assert(go != null);
        
        // アタッチ
        GameBehaviour obj = go.AddComponent("GameBehaviour") as GameBehaviour;

        obj.Init(create_tile);
        return obj;
    }
    
    protected void Init(Tile tile) {
		base.Init ();

        // Init gives the object an id from ObjectManager, clears any requested state and places it
        // on its tile.
        uniqId = SingletonBehaviour<ObjectManager>.Instance.GetUniqID();
        requestState = string.Empty;
        currentTile = tile;
		SetPosition(currentTile.GetPosition());
	}

	public override void SelfDestroy() {
		base.SelfDestroy();
	}


	public virtual void SetPosition(float x, float y) {

		// z is set to the fixed tile depth.
		SetPosition( new Vector3(x,y,GameConst.TILE_DEPT) );

	}

	public override void SetPosition(Vector3 pos) {

		_dataPosition = pos;
		
		// x and y are scaled and z passes through unscaled; for example, if TILE_SIZE*PX_TO_UNIT
		// were 0.64, x=3 would draw at 1.92.
		Vector3 sPos = new Vector3(pos.x*GameConst.TILE_SIZE*GameDefine.PX_TO_UNIT,pos.y*GameConst.TILE_SIZE*GameDefine.PX_TO_UNIT,pos.z);
		base.SetPosition( sPos );

	}

	public override Vector3 GetPosition() {
		return _dataPosition;
	}


	public void SetDrawPosition(Vector3 pos) {

		base.SetPosition( pos );
		
	}
	
	public Vector3 GetDrawPosition() {
		return base.GetPosition();
	}
	
}
