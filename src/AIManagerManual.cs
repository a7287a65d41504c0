/*
 * Rebuilds the same grid from the editor: ExecuteInEditMode makes Update run outside play mode,
 * and ticking _Gen triggers one rebuild. Each rebuild deletes the previous boxes under the
 * template's parent, refills the node array with open nodes, then instantiates and
 * raycast-classifies one box per cell the same way AIManager does.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AIManagerManual : MonoBehaviour
{
    public MyPathNode[,] grid;
	public GameObject gridBox;
	public int gridWidth;
	public int gridHeight;
    public Sprite carUp;

    public float gridSize;

    public static int distance = 2;
    public static string distanceType;

    public bool _Gen;

    void Update()
    {
        if (!_Gen)
            return;
        // Cleared before the work starts, so each tick of the flag gives exactly one rebuild
        // instead of one per editor update.
        _Gen = false;
        // Removes earlier boxes under the shared parent, keeping the parent itself and the object named " GridBox".
        // DestroyImmediate, as Destroy is refused in edit mode.
        foreach(Transform c in gridBox.transform.parent.GetComponentsInChildren<Transform>())
        {
            // GetComponentsInChildren without an argument returns only active objects, so inactive
            // children are neither listed nor destroyed.
            if(c != gridBox.transform.parent && c.name != " GridBox")
            {
                DestroyImmediate(c.gameObject);
            }
        }
        //Initiallize Grids
        grid = new MyPathNode[gridWidth, gridHeight];
        // A new array replaces the old one, so wall flags from the previous build are dropped
        // along with its boxes.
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
                box.transform.position = new Vector2(gridBox.transform.position.x + gridSize * x, gridBox.transform.position.y + gridSize * y);
                box.name = x + "," + y;
                box.GetComponent<TurnToWall>()._CoordX = x;
                box.GetComponent<TurnToWall>()._CoordY = y;
                box.transform.parent = gridBox.transform.parent;
                box.SetActive(true);
                // A Block at the point walls the cell; with nothing there, the cell is open only
                // over Stairs or Block within one unit below.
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
                // Checked last, so a Trub within 0.2 units above reopens a cell that any earlier
                // test walled.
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

    public void addWall(int x, int y)
    {
        // grid is only assigned in Update, so this fails before the first rebuild; out-of-range
        // coordinates throw.
        grid[x, y].IsWall = true;
    }
    public void removeWall(int x, int y)
    {
        grid[x, y].IsWall = false;
    }
}
