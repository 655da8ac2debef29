/*
 * Keeps pools of effect objects under this object, one per kind: clean animations, clean star
 * animations and route overlap markers. Init fills both animation pools with two objects per
 * character, and each getter reuses a free object or creates a new one, so the pools only grow.
 * Update hides animations that have ended. Overlap markers are freed by whoever holds them
 * deactivating them, as Tile does.
 */
using UnityEngine;
using System.Collections.Generic;
using SolsaVex;

public class TileEffectManager : SingletonBehaviour<TileEffectManager>
{
	List<AnimationBehaviour> cleanEffects = new List<AnimationBehaviour>();
	List<AnimationBehaviour> cleanStarEffects = new List<AnimationBehaviour>();
	List<GameObject> OverlapObjects = new List<GameObject>();

	public float scale = 1f;

	public void Awake()
	{
		// A second instance destroys only this component, not its GameObject, leaving the first as
		// the singleton.
		if (this != Instance)
		{ 
			Destroy(this);
			return;
		}
	}

	public void Init( int chara_num )
	{
		scale = 1f;
		// Example: chara_num 3 pre-creates six clean effects and six star effects.
		for (int i = 0; i < chara_num * 2; ++i)
		{
			createCleanEffect();
			createCleanStarEffect();
		}
	}

	void Update()
	{
		foreach (var c in cleanEffects)
		{
			if (c.isAnimationEnd)
			{
				c.transform.gameObject.SetActive(false);
			}
		}

		foreach (var c in cleanStarEffects)
		{
			if (c.isAnimationEnd)
			{
				c.transform.gameObject.SetActive(false);
			}
		}
	}

	// 掃除エフェクト
	public void PlayCleanEffect( Tile tile, string animation )
	{
		var anim = getEmptyCleanEffect();

		// Placed at the tile's world position, 0.01 further along negative z; the star effect uses
		// 0.02, so the two never share a depth.
		anim.transform.localPosition = tile.transform.position - new Vector3(0f, 0f, 0.01f);
		anim.transform.localScale = new Vector3(scale, scale, 1.0f);
		anim.transform.gameObject.SetActive(true);
		anim.SetAnimation(animation, true);
	}

	// 呼び出せるエフェクトがあれば返す
	AnimationBehaviour getEmptyCleanEffect()
	{
		for (int i = 0; i < cleanEffects.Count; ++i)
		{
			// Here free means not playing, while the star pool tests isAnimationEnd instead.
			if (cleanEffects[i].isPlaying == false) return cleanEffects[i];
		}
		return createCleanEffect();	// ないので新しく作る
	}

	// エフェクト作成
	AnimationBehaviour createCleanEffect()
	{
		var effect_obj = SpriteBehaviour.Create(transform, "Prefabs/Objects/TileCleanEffect/TileCleanEffect");

		var effect = effect_obj.GetComponent<AnimationBehaviour>();

		effect.Init();

		cleanEffects.Add(effect);

		// Each new effect starts inactive until a Play call positions and shows it.
		effect_obj.SetActive(false);

		return effect;
	}

	// 掃除後★エフェクト
	public void PlayCleanStarEffect(Tile tile)
	{
		var anim = getEmptyCleanStarEffect();

		anim.transform.localPosition = tile.transform.position - new Vector3(0f, 0f, 0.02f);
		anim.transform.localScale = new Vector3(scale, scale, 1.0f);
		anim.transform.gameObject.SetActive(true);
		anim.SetAnimation("CleanStarEffect", true);
	}

	AnimationBehaviour getEmptyCleanStarEffect()
	{
		for (int i = 0; i < cleanStarEffects.Count; ++i)
		{
			if (cleanStarEffects[i].isAnimationEnd) return cleanStarEffects[i];
		}
		return createCleanStarEffect();
	}

	AnimationBehaviour createCleanStarEffect()
	{
		var effect_obj = SpriteBehaviour.Create(transform, "Prefabs/Objects/TileCleanEffect/CleanStarEffect");

		var effect = effect_obj.GetComponent<AnimationBehaviour>();

		effect.Init();

		cleanStarEffects.Add(effect);

		effect_obj.SetActive(false);

		return effect;
	}

	// タイルのルート線が重なった時、エフェクト
	public GameObject SetOverlap(Tile tile)
	{
		// タイルの右上に出す
		var obj = getEmptyOverlapEffect();
		// Uses the same 0.32 offset that Tile gives its route sprites, taken from the tile's local
		// position.
		obj.transform.localPosition = new Vector3(tile.transform.localPosition.x + 0.32f, tile.transform.localPosition.y + 0.32f, 79.85f);
		obj.SetActive(true);

		return obj;
	}

	GameObject getEmptyOverlapEffect()
	{
		for (int i = 0; i < OverlapObjects.Count; ++i)
		{
			// An inactive marker counts as free; Tile frees one by deactivating it and dropping
			// its reference.
			if (OverlapObjects[i].activeSelf == false) return OverlapObjects[i];
		}
		return createOverlapEffect();   // ないので新しく作る
	}

	GameObject createOverlapEffect()
	{
		var effect_obj = SpriteBehaviour.Create(transform, "Prefabs/Objects/OverlapEffect");

		OverlapObjects.Add(effect_obj);

		effect_obj.SetActive(false);

		return effect_obj;
	}
}
