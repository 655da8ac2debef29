/*
 * A pausable clock that counts how many MoveTime steps have passed since Play. It starts paused,
 * with MoveTime at 0.4 seconds.
 */
using UnityEngine;
using SolsaVex;

public class TweenTimer : SingletonBehaviour<TweenTimer>
{
	private const	float			DefaultMoveTime = 0.4f;
	private			float			time;
	private			float			moveTime;
	private			int				count;
	private			bool			pause;
	public			bool			fastMode;

	private void Awake()
	{
		if (this != Instance) {
			Destroy(this);
			return;
		}
	}

	public float Time
	{
		get { return time; }
		private set { time = value; }
	}

	public float MoveTime
	{
		get { return moveTime; }
		set { moveTime = value; }
	}

	// 移動した回数
	public int Count
	{
		get { return count; }
		private set { count = value; }
	}

	public bool Pause
	{
		get { return pause; }
		set { pause = value; }
	}
		

	private void Start()
	{
		Pause = true;
		MoveTime = DefaultMoveTime;
	}

	private void Update()
	{
		if (Pause) {
			return;
		}
		Time += UnityEngine.Time.deltaTime;
		// Count is the number of whole steps elapsed, so Time 1.0 with MoveTime 0.4 gives 2.
		Count = (int)Mathf.Floor(Time / MoveTime);
	}

	public void Play()
	{
		Time = 0;
		Pause = false;
		Count = 0;
	}

	/// <summary>
	/// Seconds left to the end of the current step, or to its midpoint with half_move. With Count 2
	/// and Time 1.0 this is 0.4 times 3 minus 1.0, which is 0.2, or 0.0 for the half step.
	/// </summary>
	public float NextRestTime(bool half_move = false)
	{
		float adjust = half_move ? 0.5f : 1f;
		float nextTime = MoveTime * (Count + adjust);

		return nextTime - Time;
	}

}
