/*
 * Static helpers for clamping, evaluating a line, inclusive-bound random numbers, weighted picks,
 * vector shortcuts and single-bit constants. The random helpers use UnityEngine.Random, so Srand
 * reseeds them and every other user of that generator.
 */
using UnityEngine;

namespace SolsaVex 
{
	//テンポラリ
	public class Math {
		public static int Range(int min, int value, int max)
		{
			return (int)Range((float)min, (float)value, (float)max);
		}
		
		public static float Range(float min, float value, float max)
		{
			// Arguments come in the order min, value, max; for example, Range(0, 15, 10) gives 10.
			// If min exceeds max, min wins, because Max is applied last.
			return Mathf.Max(min, Mathf.Min(max, value));
		}
		
		//直線上のどの辺か求める
		public static float LinearFunction(float x1, float y1, float x2, float y2, float x)
		{
			//変数
			float a = (y2 - y1) / (x2 - x1);
			float b = y1 - a * x1;
			
			// Evaluates the line through (x1,y1) and (x2,y2) at x, also outside that span; for
			// example, (0,0) and (10,20) at x 5 give 10.
			return a * x + b;
		}
		
		/// <summary>
		/// 乱数の元をランダムにする
		/// </summary>
		public static void Srand() {
			// Ticks is a 64-bit count, and the cast keeps only its low 32 bits.
			Random.seed = (int)System.DateTime.Now.Ticks;
		}
		
		/// <summary>
		/// ランダムに選ぶ
		/// </summary>
		/// <param name="max">Max.</param>
		public static int Rand(int min, int max) {
			// Random.Range with ints excludes the upper bound, so adding 1 makes max inclusive:
			// Rand(1, 6) returns 1 to 6.
			return Random.Range(min, max + 1);
		}
		
		/// <summary>
		/// ランダムに少数点以下をゲットする(minnは最終的に何か入れるか入れないか）
		/// </summary>
		/// <param name="max">Max.</param>
		public static float FRand(float min, float max, int per = 1000) {
			// Both bounds are scaled by per and floored, and the upper one is made inclusive, so
			// results fall on steps of 1/per; FRand(0.5f, 1.5f) yields one of 0.500, 0.501, up to
			// 1.500.
			int steps = Random.Range((int)Mathf.Floor(min * per), (int)Mathf.Floor(max * per) + 1);
			return (float)steps / (float)per;
		}
		
		public static int Lots(int[] lots)
		{
			int total = 0;
			foreach(var val in lots){
				total += val;
			}
			
			// Picks index i with probability lots[i]/total by subtracting each weight from rnd
			// until it goes negative. With weights {1,3}, rnd 0 gives index 0, and rnd 1 to 3 give
			// index 1.
			int rnd = Rand(0, total-1);
			for(int i = 0; i < lots.Length; i++)
			{
				rnd -= lots[i];
				if(rnd < 0){
					return i;
				}
			}
			
			return -1;
		}

		public static void Vector3Normalize(ref Vector3 vec)
		{
			vec.Normalize();
		}
		
		public static void Vector3Scale(ref Vector3 vec, float length)
		{
			// Gives the vector that length, keeping its direction.
			vec = vec.normalized * length;
		}
		
		public static float Vector3Length(Vector3 vec)
		{
			return vec.magnitude;
		}
		
		public static float Vector3Distance(Vector3 src, Vector3 dist)
		{
			return Vector3.Distance(src, dist);
		}
		
		public static void PrintVector(Vector3 vec, string comment = "")
		{
			Debug.Log(comment + "(" + vec.x + ", " + vec.y + ", " + vec.z +")");
		}
		
		/// <summary>
		/// BIT0 to BIT31 each have a single bit set, for use as masks such as with BitFlag; BIT31
		/// is the sign bit, so it equals int.MinValue.
		/// </summary>
		public const int BIT0 = ( 1 <<  0);
		public const int BIT1 = ( 1 <<  1);
		public const int BIT2 = ( 1 <<  2);
		public const int BIT3 = ( 1 <<  3);
		public const int BIT4 = ( 1 <<  4);
		public const int BIT5 = ( 1 <<  5);
		public const int BIT6 = ( 1 <<  6);
		public const int BIT7 = ( 1 <<  7);
		public const int BIT8 = ( 1 <<  8);
		public const int BIT9 = ( 1 <<  9);
		public const int BIT10 = (1 << 10);
		public const int BIT11 = (1 << 11);
		public const int BIT12 = (1 << 12);
		public const int BIT13 = (1 << 13);
		public const int BIT14 = (1 << 14);
		public const int BIT15 = (1 << 15);
		public const int BIT16 = (1 << 16);
		public const int BIT17 = (1 << 17);
		public const int BIT18 = (1 << 18);
		public const int BIT19 = (1 << 19);
		public const int BIT20 = (1 << 20);
		public const int BIT21 = (1 << 21);
		public const int BIT22 = (1 << 22);
		public const int BIT23 = (1 << 23);
		public const int BIT24 = (1 << 24);
		public const int BIT25 = (1 << 25);
		public const int BIT26 = (1 << 26);
		public const int BIT27 = (1 << 27);
		public const int BIT28 = (1 << 28);
		public const int BIT29 = (1 << 29);
		public const int BIT30 = (1 << 30);
		public const int BIT31 = (1 << 31);
		public const int BIT32 = (1 << 32);
	}
}
