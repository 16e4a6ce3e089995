using UnityEngine;

/// <summary>
/// Builds rows x columns of CubePosition cells around this object: columns along +x, rows along
/// +y (north), each cell a trigger box linked to its eight neighbours.
/// </summary>
public class GridGenerator : MonoBehaviour
{
	public int rows = 1;
	public int columns = 4;
	public Vector3 cellSize = new Vector3(5, 5, 5);

	private CubePosition[,] cells;

	public CubePosition cubePositionAtRowAndColumn(int row, int column)
	{
		// Built on first use, once the fields are set; a copy still points at the cells of its
		// original until then.
		if (cells == null || !cells[0, 0] || cells[0, 0].transform.parent != transform)
			Build();
		return CellAt(row, column);
	}

	public Vector3 CenterPosition()
	{
		return (cubePositionAtRowAndColumn(0, 0).transform.position + cubePositionAtRowAndColumn(rows - 1, columns - 1).transform.position) * 0.5f;
	}

	private CubePosition CellAt(int row, int column)
	{
		if (row < 0 || row >= rows || column < 0 || column >= columns)
			return null;
		return cells[row, column];
	}

	private void Build()
	{
		cells = new CubePosition[rows, columns];
		foreach (CubePosition cp in GetComponentsInChildren<CubePosition>())
			if (cp.transform.parent == transform && cp.row < rows && cp.column < columns)
				cells[cp.row, cp.column] = cp;

		for (int r = 0; r < rows; r++)
		{
			for (int c = 0; c < columns; c++)
			{
				if (cells[r, c])
					continue;
				GameObject go = new GameObject("cube_" + r + "_" + c);
				go.layer = 2;	// Ignore Raycast
				go.transform.parent = transform;
				go.transform.localPosition = new Vector3((c - (columns - 1) * 0.5f) * cellSize.x, (r - (rows - 1) * 0.5f) * cellSize.y, 0);
				BoxCollider box = go.AddComponent<BoxCollider>();
				box.isTrigger = true;
				box.size = cellSize;
				CubePosition cell = go.AddComponent<CubePosition>();
				cell.row = r;
				cell.column = c;
				cells[r, c] = cell;
			}
		}

		for (int r = 0; r < rows; r++)
		{
			for (int c = 0; c < columns; c++)
			{
				CubePosition cp = cells[r, c];
				cp.north = CellAt(r + 1, c);
				cp.south = CellAt(r - 1, c);
				cp.east = CellAt(r, c + 1);
				cp.west = CellAt(r, c - 1);
				cp.northEast = CellAt(r + 1, c + 1);
				cp.northWest = CellAt(r + 1, c - 1);
				cp.southEast = CellAt(r - 1, c + 1);
				cp.southWest = CellAt(r - 1, c - 1);
			}
		}
	}
}
