// Stand-in for the game engine's built-in components and assets (not the engine itself): no
// renderer or audio; animators keep bools and time, a plain 2D physics step, files as resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class Sprite : Object
	{
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public class AudioClip : Object
	{
	}

	public class SpriteRenderer : Component
	{
		public Sprite sprite { get; set; }

		public string sortingLayerName { get; set; } = "Default";

		public int sortingLayerID { get; set; }

		public int sortingOrder { get; set; }
	}

	public static class SortingLayer
	{
		/// <summary>Layer ids stand for their own order.</summary>
		public static int GetLayerValueFromID(int id)
		{
			return id;
		}
	}

	public class Camera : Behaviour
	{
	}

	public class Canvas : Behaviour
	{
		public int sortingLayerID { get; set; }

		public int sortingOrder { get; set; }
	}

	public class CanvasGroup : Component
	{
		public float alpha { get; set; } = 1f;
	}

	public struct AnimatorStateInfo
	{
		public float normalizedTime;
	}

	public class Animator : Behaviour
	{
		private Dictionary<string, bool> bools = new Dictionary<string, bool>();
		private float stateTime;

		public float speed { get; set; } = 1f;

		/// <summary>Stands in for an animation clip: moves what it animates from the state time.</summary>
		public Action<float> clip;

		public IEnumerable<string> trueBools { get { return bools.Where(b => b.Value).Select(b => b.Key); } }

		public void SetBool(string name, bool value)
		{
			if (GetBool(name) != value)
			{
				stateTime = 0f;
			}
			bools[name] = value;
		}

		public bool GetBool(string name)
		{
			return bools.TryGetValue(name, out bool value) && value;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo { normalizedTime = stateTime };
		}

		internal void advance(float deltaTime)
		{
			stateTime += deltaTime * speed;
			clip?.Invoke(stateTime);
		}
	}

	public class Animation : Behaviour
	{
		public bool isPlaying { get; private set; }

		public bool Play()
		{
			isPlaying = true;
			return true;
		}
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }

		internal virtual Rect bounds { get { return new Rect(transform.position, Vector2.zero); } }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; }

		internal override Rect bounds { get { return new Rect((Vector2)transform.position - size / 2f, size); } }
	}

	public class Collision2D
	{
		internal Collision2D(GameObject gameObject)
		{
			this.gameObject = gameObject;
		}

		public GameObject gameObject { get; private set; }
	}

	public class Rigidbody2D : Component
	{
		private Vector2 force;
		private HashSet<Collider2D> touching = new HashSet<Collider2D>();

		public float mass { get; set; } = 1f;

		public float drag { get; set; }

		public Vector2 velocity { get; set; }

		public void AddForce(Vector2 force)
		{
			this.force += force;
		}

		/// <summary>
		/// Moves each active body by its forces, then checks its box against the other active
		/// colliders: a trigger sends OnTriggerEnter2D, a solid collider sends OnCollisionEnter2D and
		/// stops the body where it was, once per entry.
		/// </summary>
		internal static void simulate(float deltaTime)
		{
			List<Collider2D> colliders = GameObject.live.SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.isActiveAndEnabled).ToList();
			foreach (Rigidbody2D body in GameObject.live.SelectMany(g => g.components.OfType<Rigidbody2D>()).ToList())
			{
				if (!body.gameObject.activeInHierarchy)
				{
					continue;
				}
				body.velocity = (body.velocity + body.force * (deltaTime / body.mass)) * (1f / (1f + body.drag * deltaTime));
				body.force = Vector2.zero;
				Vector3 before = body.transform.localPosition;
				body.transform.localPosition = before + (Vector3)(body.velocity * deltaTime);
				Collider2D own = body.GetComponent<Collider2D>();
				if (own == null)
				{
					continue;
				}
				foreach (Collider2D other in colliders.Where(c => c.gameObject != body.gameObject))
				{
					Rect a = own.bounds;
					Rect b = other.bounds;
					bool overlaps = a.x < b.x + b.width && b.x < a.x + a.width && a.y < b.y + b.height && b.y < a.y + a.height;
					if (!overlaps)
					{
						body.touching.Remove(other);
					}
					else if (body.touching.Add(other))
					{
						if (other.isTrigger || own.isTrigger)
						{
							body.send("OnTriggerEnter2D", other);
						}
						else
						{
							body.velocity = Vector2.zero;
							body.transform.localPosition = before;
							body.send("OnCollisionEnter2D", new Collision2D(other.gameObject));
						}
					}
				}
			}
		}

		private void send(string message, object argument)
		{
			foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToList())
			{
				behaviour.callWith(message, argument);
			}
		}
	}

	public class AudioSource : Behaviour
	{
		public void PlayOneShot(AudioClip clip)
		{
			Debug.Log("[sound] " + clip.name);
		}
	}

	/// <summary>
	/// Loads files under the output's Resources folder: .png a Sprite, .txt a TextAsset, .wav an
	/// AudioClip (names only), .prefab a GameObject whose lines name its components.
	/// </summary>
	public static class Resources
	{
		private static Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			string key = path + ":" + systemTypeInstance.Name;
			if (loaded.TryGetValue(key, out Object cached))
			{
				return cached;
			}
			string basePath = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string name = Path.GetFileName(path);
			Object asset = null;
			if (systemTypeInstance == typeof(Sprite) && File.Exists(basePath + ".png"))
			{
				asset = new Sprite { name = name };
			}
			else if (systemTypeInstance == typeof(TextAsset) && File.Exists(basePath + ".txt"))
			{
				asset = new TextAsset { name = name, text = File.ReadAllText(basePath + ".txt") };
			}
			else if (systemTypeInstance == typeof(AudioClip) && File.Exists(basePath + ".wav"))
			{
				asset = new AudioClip { name = name };
			}
			else if (systemTypeInstance == typeof(GameObject) && File.Exists(basePath + ".prefab"))
			{
				GameObject prefab = GameObject.createAsset(name);
				foreach (string line in File.ReadAllLines(basePath + ".prefab").Where(l => l.Trim().Length > 0))
				{
					prefab.addComponent(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(line.Trim())).First(t => t != null));
				}
				asset = prefab;
			}
			if (asset != null)
			{
				loaded[key] = asset;
			}
			return asset;
		}
	}
}
