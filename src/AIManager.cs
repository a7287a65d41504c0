/*
 * Builds a node grid when the scene starts: a width-by-height array of open nodes, then one copy
 * of the gridBox template per cell, each classified by 2D raycasts that call TurnToWall.OnWall.
 * addWall and removeWall then set or clear a node's IsWall flag by its coordinates.
 */
using UnityEngine;

public class AIManager : MonoBehaviour
{
    public MyPathNode[,] grid;
    public GameObject gridBox;
	public int gridWidth;
	public int gridHeight;
    public Sprite carUp;

    public float gridSize;

    public static int distance=2;
    public static string distanceType;

	void Start ()
	{
         // Every node starts open, and createGrid's boxes write the walls into this array
         // through TurnToWall.OnWall.
         grid = new MyPathNode[gridWidth, gridHeight];
        //Initiallize Grids
		for (int x = 0; x < gridWidth; x++) {
			for (int y = 0; y < gridHeight; y++) {
				grid[x, y] = new MyPathNode { IsWall = false, X = x, Y = y }; 
            }
		}
        createGrid();
    }

    void createGrid()
    {
        for (int y = 0; y < gridHeight; y++)
        {
            for (int x = 0; x < gridWidth; x++)
            {
                GameObject box = Instantiate(gridBox);
                // Cells sit gridSize apart from the template: with gridSize 0.5 and the template
                // at (1, 2), cell (3, 4) lands at (2.5, 4).
                box.transform.position = new Vector2(gridBox.transform.position.x + gridSize * x, gridBox.transform.position.y + gridSize * y);
                box.name = x + "," + y;
                box.GetComponent<TurnToWall>()._CoordX = x;
                box.GetComponent<TurnToWall>()._CoordY = y;
                box.transform.parent = gridBox.transform.parent;
                box.SetActive(true);
                // A cast with Vector2.zero and length 0 only reports a collider overlapping the
                // box's point; a hit on anything not tagged Block leaves the box with no OnWall
                // call here.
                RaycastHit2D hit = Physics2D.Raycast(box.transform.position, Vector2.zero, 0f);
                if (hit.collider != null)
                {
                    if (hit.collider.CompareTag("Block"))
                    {
                        box.GetComponent<TurnToWall>().OnWall(true);
                    }
                }
                else
                {
                    // With nothing at the point, the cell is open only if Stairs or Block lies
                    // within one unit below; any other collider, or none, makes it a wall.
                    hit = Physics2D.Raycast(box.transform.position, Vector2.down, 1f);
                    if (hit.collider != null)
                    {
                        if (hit.collider.CompareTag("Stairs") || hit.collider.CompareTag("Block"))
                        {
                            box.GetComponent<TurnToWall>().OnWall(false);
                        }
                        else
                        {
                            box.GetComponent<TurnToWall>().OnWall(true);
                        }
                    }
                    else
                    {
                        box.GetComponent<TurnToWall>().OnWall(true);
                    }
                }
                // This check runs last, so a Trub within 0.2 units above overrides any earlier
                // result with OnWall(false).
                hit = Physics2D.Raycast(box.transform.position, Vector2.up, 0.2f);
                if (hit.collider != null)
                {
                    if (hit.collider.CompareTag("Trub"))
                    {
                        box.GetComponent<TurnToWall>().OnWall(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// x and y must lie inside the bounds set in Start, or the array access throws
    /// IndexOutOfRangeException.
    /// </summary>
    public void addWall(int x, int y)
    {
        grid[x, y].IsWall = true;
    }
    public void removeWall(int x, int y)
    {
        grid[x, y].IsWall = false;
    }
}
