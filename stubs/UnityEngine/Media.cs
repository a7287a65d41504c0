// Stand-in for the Unity engine: camera, sprites, sound and animators as plain state; nothing is drawn or heard.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));
	}

	public class Sprite : Object
	{
	}

	public class SpriteRenderer : Behaviour
	{
	}

	public class AudioClip : Object
	{
		public float length;
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}

	/// <summary>
	/// Plays nothing: isPlaying stays true until the played clip's length has passed.
	/// </summary>
	public class AudioSource : Behaviour
	{
		float end;

		public bool isPlaying => Time.time < end;

		public void PlayOneShot(AudioClip clip)
		{
			end = System.Math.Max(end, Time.time + clip.length);
		}
	}

	/// <summary>
	/// Keeps its parameters and the current state's tag; the controllers are scene data, so the host sets the tag.
	/// </summary>
	public class Animator : Behaviour
	{
		Dictionary<string, int> integers = new Dictionary<string, int>();

		public string currentTag = "";

		public void SetInteger(string name, int value) => integers[name] = value;

		public int GetInteger(string name) => integers.GetValueOrDefault(name);

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { tag = currentTag };
	}

	public struct AnimatorStateInfo
	{
		internal string tag;

		public bool IsTag(string tag) => this.tag == tag;
	}
}
