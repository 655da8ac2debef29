/*
 * Alternates a sprite animation between two wait prefixes: when the timer runs out, a random roll
 * picks A with a new 0.5–3 s timer, or B for 0.5 s.
 */
using UnityEngine;
using SolsaVex;

public class BirdBehaviour : AnimationBehaviour
{
	private float interval;
	UISpriteAnimation anime;
	
	private void Start()
	{
		this.anime = base.GetComponent<UISpriteAnimation>();
		this.interval = Math.FRand(0.5f,3f);
	}
	
	private void Update()
	{
		this.interval -= Time.deltaTime;
		if(this.interval <= 0 ) {
			if(Math.Rand(0,100) <= 50) {
				this.anime.namePrefix  = "Wait-A000";
				this.interval = Math.FRand(0.5f,3f);
			}else {
				this.anime.namePrefix  = "Wait-B000";
				this.interval = 0.5f;
			}
		}
	}
	

}
