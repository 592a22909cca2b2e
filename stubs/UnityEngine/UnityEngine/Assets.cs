// Stand-in for Unity's engine: sound, assets loaded by name, ScriptableObject, curves, rigidbodies and the
// script attributes. Sound plays nothing; PlayOneShot prints "Sound: <clip name>".
using System;

namespace UnityEngine {
	public class AudioClip : Object {
		// Seconds; the host gives its blank songs a length.
		public float length { get; internal set; }
	}

	public class AudioSource : Behaviour {
		public void PlayOneShot(AudioClip clip, float volumeScale) {
			if (clip != null) Console.WriteLine("Sound: " + clip.name);
		}
	}

	public static class Resources {
		// Set by the host to supply assets by path and type; without it nothing is found.
		internal static Func<string, Type, Object> loader;

		public static T Load<T>(string path) where T : Object {
			return loader == null ? null : loader(path, typeof(T)) as T;
		}
	}

	public class ScriptableObject : Object {
		public static T CreateInstance<T>() where T : ScriptableObject {
			return (T)Activator.CreateInstance(typeof(T), true);
		}
	}

	[Serializable]
	public class AnimationCurve { }

	public enum ForceMode {
		Force = 0,
		Impulse = 1,
	}

	// No simulation: forces change nothing.
	public class Rigidbody : Component {
		public void AddForce(Vector3 force, ForceMode mode) { }
	}

	public class Collision {
		public GameObject gameObject { get; internal set; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class SelectionBaseAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class CreateAssetMenuAttribute : Attribute {
		public string fileName { get; set; }
		public string menuName { get; set; }
		public int order { get; set; }
	}
}
