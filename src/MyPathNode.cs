/// <summary>
/// One cell of the AI grid that the enemies search.
/// </summary>
public class MyPathNode
{
	public int X, Y;

	public bool IsWall;
}
