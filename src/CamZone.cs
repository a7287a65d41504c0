/*
 * Reads the camera limits from four marker transforms at Start into _Lim: x is left x, y is right
 * x, z is top y and w is bottom y. In the editor it draws each marker as a blue line _LineSize
 * long.
 */
using UnityEngine;

public class CamZone : MonoBehaviour
{
	public Vector4 _Lim;

	public int _LineSize = 1;

	public Transform _Left;
	public Transform _Right;
	public Transform _Up;
	public Transform _Down;

	// Start is called before the first frame update
	void Start()
	{
		_Lim.x = _Left.position.x;
		_Lim.y = _Right.position.x;
		_Lim.z = _Up.position.y;
		_Lim.w = _Down.position.y;
	}

	// Update is called once per frame
	void Update()
	{
	}

	void OnDrawGizmos()
	{
		Gizmos.color = Color.blue;

		// Side markers are drawn along their up axis and top/bottom along their right axis. With
		// _LineSize 1, each line spans 0.5 on either side.
		Gizmos.DrawLine(_Left.position - _Left.up * _LineSize/2, _Left.position + _Left.up * _LineSize / 2);
		Gizmos.DrawLine(_Right.position - _Right.up * _LineSize / 2, _Right.position + _Right.up * _LineSize / 2);

		Gizmos.DrawLine(_Up.position - _Up.right * _LineSize / 2, _Up.position + _Up.right * _LineSize / 2);
		Gizmos.DrawLine(_Down.position - _Down.right * _LineSize / 2, _Down.position + _Down.right * _LineSize / 2);
	}
}
