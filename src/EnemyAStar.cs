using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Chases the player over the AIManager's grid: at each cell's centre it searches a shortest path by A* and walks
/// to the centre of the next cell. Inside an opened brick it stops, and it dies when the brick closes.
/// </summary>
public class EnemyAStar : MonoBehaviour
{
	public float _Speed = 2;

	/// <summary>
	/// 1 while the enemy is inside an opened brick: it neither moves nor kills.
	/// </summary>
	public int Stop;

	AIManager _AI;
	GameObject _Player;
	Vector2 _Next;

	void Start()
	{
		_AI = FindObjectOfType<AIManager>();
		_Player = FindObjectOfType<PlayerController>().gameObject;
		_Next = transform.position;
	}

	void Update()
	{
		if (Stop == 1 || !_Player.activeSelf)
		{
			return;
		}

		if ((Vector2)transform.position == _Next)
		{
			var path = FindPath(Cell(transform.position), Cell(_Player.transform.position));
			if (path == null || path.Count < 2)
			{
				return;
			}
			_Next = (Vector2)_AI.gridBox.transform.position + new Vector2(path[1].X, path[1].Y) * _AI.gridSize;
		}

		transform.position = Vector2.MoveTowards(transform.position, _Next, _Speed * Time.deltaTime);
	}

	MyPathNode Cell(Vector2 position)
	{
		var g = (position - (Vector2)_AI.gridBox.transform.position) / _AI.gridSize;
		int x = Mathf.RoundToInt(g.x), y = Mathf.RoundToInt(g.y);
		return x < 0 || y < 0 || x >= _AI.gridWidth || y >= _AI.gridHeight ? null : _AI.grid[x, y];
	}

	/// <summary>
	/// A* over the open nodes with four neighbours, estimated by the Manhattan distance.
	/// </summary>
	List<MyPathNode> FindPath(MyPathNode start, MyPathNode goal)
	{
		if (start == null || goal == null || goal.IsWall)
		{
			return null;
		}
		var cost = new Dictionary<MyPathNode, int> { [start] = 0 };
		var from = new Dictionary<MyPathNode, MyPathNode>();
		var open = new List<MyPathNode> { start };
		while (open.Count > 0)
		{
			var node = open.OrderBy(n => cost[n] + Mathf.Abs(n.X - goal.X) + Mathf.Abs(n.Y - goal.Y)).First();
			if (node == goal)
			{
				var path = new List<MyPathNode> { goal };
				while (from.TryGetValue(path[0], out var previous))
				{
					path.Insert(0, previous);
				}
				return path;
			}
			open.Remove(node);
			foreach (var (dx, dy) in new[] { (1, 0), (-1, 0), (0, 1), (0, -1) })
			{
				int x = node.X + dx, y = node.Y + dy;
				if (x < 0 || y < 0 || x >= _AI.gridWidth || y >= _AI.gridHeight || _AI.grid[x, y].IsWall)
				{
					continue;
				}
				var next = _AI.grid[x, y];
				if (!cost.TryGetValue(next, out var known) || cost[node] + 1 < known)
				{
					cost[next] = cost[node] + 1;
					from[next] = node;
					open.Add(next);
				}
			}
		}
		return null;
	}

	void OnTriggerStay2D(Collider2D c)
	{
		if (c.GetComponent<Block>() && c.isTrigger)
		{
			Stop = 1;
		}
	}

	void OnTriggerExit2D(Collider2D c)
	{
		if (c.GetComponent<Block>())
		{
			Stop = 0;
		}
	}

	/// <summary>
	/// Sent by a brick that closes on the enemy.
	/// </summary>
	public void Dead()
	{
		Destroy(gameObject);
	}
}
