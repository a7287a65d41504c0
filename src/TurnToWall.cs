using UnityEngine;

/// <summary>
/// The script of a grid box: marks its cell as a wall or open and writes that into the scene's AIManager grid.
/// In the editor, where AIManagerManual builds the boxes, there is no AIManager grid and the box is only marked.
/// </summary>
public class TurnToWall : MonoBehaviour
{
	public int _CoordX;
	public int _CoordY;

	public bool _IsWall;

	public void OnWall(bool v)
	{
		_IsWall = v;

		var ai = FindObjectOfType<AIManager>();
		if (ai == null || ai.grid == null)
		{
			return;
		}

		if (v)
		{
			ai.addWall(_CoordX, _CoordY);
		}
		else
		{
			ai.removeWall(_CoordX, _CoordY);
		}
	}
}
