/*
 * Maps positions to integer grid cells and back, using a per-axis scale and an offset in grid
 * space. GetGrid divides by axis, adds the offset and floors by gridSize; GetPosition reverses
 * this to the cell's corner, and GetCenterPosition to its middle.
 */
using UnityEngine;

namespace SolsaVex
{
	public class GridSystem 
	{
		public float gridSize { get; private set; }
		public Vector3 axis   { get; private set; }
		public Vector3 offset { get; private set; }

		public GridSystem(float gridSize) : this(gridSize, Vector3.right + Vector3.up, Vector3.zero)
		{
		}

		public GridSystem(float _gridSize, Vector3 _axis, Vector3 _offset)
		{
			gridSize = _gridSize;
			axis = _axis;
			offset = _offset;

		}
			
		public Vector3 GetGrid(Vector3 position) 
		{
			// Example with gridSize 2, the default axis and zero offset: x 3.5 gives floor(1.75) =
			// 1, and x -0.5 gives -1, because Floor rounds down. z is always 0.
			return new Vector3(
				Mathf.Floor((position.x / axis.x + offset.x) / gridSize), 
				Mathf.Floor((position.y / axis.y + offset.y) / gridSize));
		}
		
		public Vector3 GetPosition(Vector3 grid) 
		{
			return new Vector3((Mathf.Floor(grid.x) * gridSize - offset.x) * axis.x, 
			                   (Mathf.Floor(grid.y) * gridSize - offset.y) * axis.y);
		}
		
		public Vector3 GetCenterPosition(Vector3 grid) 
		{
			return new Vector3((Mathf.Floor(grid.x) * gridSize + gridSize / 2 - offset.x) * axis.x, 
			                   (Mathf.Floor(grid.y) * gridSize + gridSize / 2 - offset.y) * axis.y);
		}
		
		public void Snap(Transform transform) 
		{
			var grid = GetGrid(transform.position);
			// The transform's z is set to 0, because the grid methods return no z.
			transform.position = GetPosition(grid);
		}
		
		public void SnapToCenter(Transform transform) 
		{
			var grid = GetGrid(transform.position);
			transform.position = GetCenterPosition(grid);
		}
	}
}
