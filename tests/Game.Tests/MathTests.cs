/*
 * Checks the clamping helper and the random draws of SolsaVex.Math, and the cell arithmetic of
 * GridSystem, against fixed expected values. Each draw test sets UnityEngine.Random.seed first, so
 * its counts repeat from run to run. The grid test builds an Engine only at its end, because only
 * the snap check needs a GameObject transform.
 */
using System.Collections.Generic;
using SolsaVex;
using UnityEngine;
using Xunit;
using SMath = SolsaVex.Math;

// SolsaVex.Math ranges and random draws, and GridSystem cells. In the engine collection: the draws share UnityEngine.Random.
[Collection("Engine")]
public class MathTests
{
	[Fact]
	public void RangeClampsAndMinWinsOverMax()
	{
		Assert.Equal(1, SMath.Range(1, -5, 30));
		Assert.Equal(30, SMath.Range(1, 31, 30));
		Assert.Equal(7, SMath.Range(1, 7, 30));
		// The bounds cross here (min 5, max 2), and the expected 5 shows that min is the bound
		// that holds.
		Assert.Equal(5, SMath.Range(5, 3, 2));
		Assert.Equal(0.5f, SMath.Range(0.5f, 0.2f, 1f));
		Assert.Equal(2f, SMath.LinearFunction(0, 0, 2, 4, 1));
	}

	[Fact]
	public void DrawsIncludeBothEnds()
	{
		Random.seed = 1;
		var ints = new HashSet<int>();
		var floats = new HashSet<float>();
		for (int i = 0; i < 20000; i++)
		{
			ints.Add(SMath.Rand(1, 6));
			float f = SMath.FRand(0.5f, 1f);
			Assert.InRange(f, 0.5f, 1f);
			// Each float draw must sit on a 0.001 step: f * 1000 has to equal its own rounding to
			// three places.
			Assert.Equal(System.Math.Round(f * 1000), f * 1000, 3);
			floats.Add(f);
		}
		Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, new SortedSet<int>(ints));
		// Reaching both 0.5 and 1 within 20000 draws shows that each end of the range can be
		// drawn.
		Assert.Contains(0.5f, floats);
		Assert.Contains(1f, floats);
		float neg = SMath.FRand(-0.25f, -0.25f);
		Assert.Equal(-0.25f, neg);
	}

	[Fact]
	public void LotsFollowsWeightsAndSkipsZeros()
	{
		Random.seed = 2;
		int[] counts = new int[4];
		for (int i = 0; i < 8000; i++) counts[SMath.Lots(new[] { 0, 3, 0, 1 })]++;
		Assert.Equal(0, counts[0]);
		Assert.Equal(0, counts[2]);
		// Weights 3 and 1 should give a ratio near 3. The band from 2.5 to 3.5 leaves room for
		// sampling noise over 8000 draws.
		Assert.InRange(counts[1] / (double)counts[3], 2.5, 3.5);
		// When every weight is zero, no index can be drawn and the result is -1.
		Assert.Equal(-1, SMath.Lots(new[] { 0, 0 }));
	}

	[Fact]
	public void GridCellsCornersAndCentresWithAxisAndOffset()
	{
		var grid = new GridSystem(2f);
		// With cell size 2, x 5.3 / 2 = 2.65 floors to 2, and y -0.1 / 2 = -0.05 floors to -1. The
		// z value comes out as 0.
		Assert.Equal(new Vector3(2, -1, 0), grid.GetGrid(new Vector3(5.3f, -0.1f, 9f)));
		Assert.Equal(new Vector3(4, -2, 0), grid.GetPosition(new Vector3(2, -1, 0)));
		Assert.Equal(new Vector3(5, -1, 0), grid.GetCenterPosition(new Vector3(2.7f, -1, 0)));

		var skewed = new GridSystem(1f, new Vector3(2, 1, 1), new Vector3(0.5f, 0, 0));
		Vector3 cell = skewed.GetGrid(new Vector3(4.2f, 3.5f, 0));   // x: 4.2/2 + 0.5 = 2.6 -> 2
		Assert.Equal(new Vector3(2, 3, 0), cell);
		Assert.Equal(new Vector3(3, 3, 0), skewed.GetPosition(cell)); // (2 - 0.5) * 2
		Assert.Equal(new Vector3(4, 3.5f, 0), skewed.GetCenterPosition(cell));

		new Engine();
		var t = new GameObject("snap").transform;
		t.position = new Vector3(5.3f, 1.9f, 7f);
		grid.SnapToCenter(t);
		// The point 5.3 falls in cell 2, whose centre is 5. The point 1.9 falls in cell 0, whose
		// centre is 1. The z value is dropped to 0.
		Assert.Equal(new Vector3(5, 1, 0), t.position);
	}
}
