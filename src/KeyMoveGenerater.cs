/*
 * Launches a burst of key sprites that fly from a start position to an end position along curved
 * paths. Each key gets two DOTween sequences. One fades it in, scales it and finally destroys it.
 * The other waits, calls startFunc, moves it along a Catmull-Rom path and calls goalFunc. Only the
 * last key also calls finishFunc. A single instance is kept; extra components destroy themselves
 * in Awake.
 */
using UnityEngine;
using DG.Tweening;

public class KeyMoveGenerater : SolsaVex.SingletonBehaviour<KeyMoveGenerater> {
	public delegate void OnEventCallback();

	public void Awake() {
		if( this != Instance ) {
			Object.Destroy( this );
			return;
		}
	}

	public void Create( Vector3 start_position, Vector3 end_position, int count, float width = 100.0f, float create_interval = 0.05f, float move_time = 0.7f, float delay = 0.0f , OnEventCallback startFunc = null , OnEventCallback goalFunc = null , OnEventCallback finishFunc = null ) {
		Vector3 dif = new Vector3();
		dif			= end_position - start_position;
		// Keys launch in groups of count / 5 (at least one), giving about five launch times. For
		// example, count 12 gives groups of 2, and i = 11 waits (11 / 2) × 0.05 = 0.25 s.
		int split_space = Mathf.Max(count / 5, 1);
		for( int i = 0; i < count; ++i ){
			// The side offset is the travel direction scaled between 20% and 100% of width. It is
			// turned by +90 or -90 degrees about z, so it bends each path to one side.
			Vector3 side_offset			 = dif.normalized * SolsaVex.Math.FRand( width * 0.2f, width, 1000 );
			float   angle			 = ( SolsaVex.Math.Rand( 0, 100 ) < 50 ) ? 90.0f : -90.0f;
			Quaternion rotateQuaternion =  Quaternion.Euler( 0, 0, angle );
			side_offset	 = rotateQuaternion * side_offset;


			Vector3 forward_offset			 = dif * SolsaVex.Math.FRand(0.1f, 0.3f, 1000 );
			// With one or two keys the side bend is dropped, so they fly almost straight.
			if( count <= 2 ){
				side_offset = Vector3.zero;
			}
			Vector3 first_middle_pos = start_position + forward_offset + side_offset;
			GameObject key			 = SolsaVex.SpriteBehaviour.Create( transform, "Prefabs/NGUI/MoveKey" );
			key.transform.localPosition	= start_position;
			key.transform.localScale	= new Vector3( 0.2f, 0.2f, 0.2f );
			// The key starts fully transparent and only turns visible when its wait ends.
			key.transform.GetComponent<UISprite>().color = new Color( 1, 1, 1, 0 );
			Vector3[] true_path  = new Vector3[]{
				first_middle_pos,
				end_position
			};

			float wait_time			= ( i / split_space ) * create_interval;
			Sequence sequence		= DOTween.Sequence();
			// The scale steps take 20%, 70% and 10% of move_time, so this sequence ends 0.04 s
			// after the movement does, and then the key is destroyed.
			sequence
				.AppendInterval( wait_time + delay + 0.04f )
				.AppendCallback( delegate() {
					key.transform.GetComponent<UISprite>().color = Color.white;
				} )
				.Append( key.transform.DOScale( new Vector3( 0.8f, 0.8f, 0.8f ), move_time * 0.2f ) )
				.AppendInterval( move_time * 0.7f )
				.Append( key.transform.DOScale( new Vector3( 0.5f, 0.5f, 0.5f ), move_time * 0.1f ) )
				.OnComplete( delegate() {
					key.SetActive( false );
					Object.Destroy( key );
			});

			Sequence movekey_sequence = DOTween.Sequence();

			// wait_timeの間待機してから開始処理
			movekey_sequence.AppendInterval( wait_time + delay )
			.AppendCallback( delegate() {
				if (startFunc != null) {
					startFunc();
				}
			} )
			// 指定された時間分移動
			.Append( key.transform.DOLocalPath( true_path , move_time,  PathType.CatmullRom, PathMode.Full3D, 10, null ).SetEase(Ease.InCubic) );
			// The last index has the largest wait and every move lasts move_time, so its
			// completion is the last or ties with the last; finishFunc runs there after goalFunc.
			if( i == count - 1 ) {
				movekey_sequence.OnComplete( delegate()
				{
					if (goalFunc != null) {
						goalFunc();
					}

					if (finishFunc != null)
					{
						finishFunc();
					}
				});
			}
			else {
				movekey_sequence.OnComplete( delegate()
				{
					if( goalFunc != null ){
						goalFunc();
					}
				});	
			}
		}
	}
}
