// Stand-in for the Unity engine, the host, which is not rebuilt: only the members GameControler.cs calls,
// doing what the script relies on. The example program does the rest of the host's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public class Object
	{
		static int count;
		int id = ++count;
		bool destroyed;
		public string name;

		public int GetInstanceID()
		{
			return id;
		}

		public static implicit operator bool(Object obj)
		{
			return obj != null && !obj.destroyed;
		}

		internal virtual Object Copy()
		{
			Object copy = (Object)MemberwiseClone();
			copy.id = ++count;
			return copy;
		}

		internal virtual void Kill()
		{
			destroyed = true;
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			Object copy = original.Copy();
			copy.name = original.name + "(Clone)";
			return (T)copy;
		}

		// At once, where Unity waits for the end of the frame.
		public static void Destroy(Object obj)
		{
			if (obj != null)
			{
				obj.Kill();
			}
		}

		public static void DestroyImmediate(Object obj)
		{
			Destroy(obj);
		}

		// There is one scene and no scene load, so every object is kept.
		public static void DontDestroyOnLoad(Object target)
		{
		}
	}

	public class GameObject : Object
	{
		public Transform transform = new Transform();
		public bool activeSelf = true;
		List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			transform.gameObject = this;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			return Attach(new T());
		}

		internal T Attach<T>(T component) where T : Component
		{
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public void SetActive(bool value)
		{
			activeSelf = value;
		}

		// Calls the method on each component that has it, as Unity delivers Awake, Update and the app's messages.
		public void SendMessage(string methodName, object value = null)
		{
			bool received = false;
			foreach (Component component in components.ToArray())
			{
				MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
				if (method == null)
				{
					continue;
				}
				received = true;
				try
				{
					method.Invoke(component, method.GetParameters().Length == 0 ? null : new[] { value });
				}
				catch (TargetInvocationException e)
				{
					// Rethrows the receiver's own exception rather than the reflection wrapper.
					ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				}
			}
			if (!received)
			{
				// A missing receiver throws here; Unity logs this error instead of throwing.
				throw new MissingMethodException("SendMessage " + methodName + " has no receiver!");
			}
		}

		internal override Object Copy()
		{
			// The copy starts with a fresh transform, is active, and has no children; Unity's
			// Instantiate copies all of those.
			GameObject copy = new GameObject(name);
			foreach (Component component in components)
			{
				copy.Attach((Component)component.Copy());
			}
			return copy;
		}

		internal override void Kill()
		{
			base.Kill();
			foreach (Component component in components)
			{
				component.Kill();
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Quaternion rotation = Quaternion.Euler(0, 0, 0);
		List<Transform> children = new List<Transform>();

		public void SetParent(Transform parent)
		{
			// Unlike Unity, this neither leaves an earlier parent nor records the new one.
			parent.children.Add(this);
		}

		public IEnumerator GetEnumerator()
		{
			return children.GetEnumerator();
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
	}

	public class Camera : Behaviour
	{
	}

	public class Skybox : Behaviour
	{
		public Material material;
	}

	public class Material : Object
	{
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying;

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}

	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}
	}

	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		// Degrees, turned about z, then x, then y, as in Unity.
		public static Quaternion Euler(float x, float y, float z)
		{
			double cx = Math.Cos(x * Math.PI / 360), sx = Math.Sin(x * Math.PI / 360);
			double cy = Math.Cos(y * Math.PI / 360), sy = Math.Sin(y * Math.PI / 360);
			double cz = Math.Cos(z * Math.PI / 360), sz = Math.Sin(z * Math.PI / 360);
			Quaternion q;
			q.x = (float)(cy * sx * cz + sy * cx * sz);
			q.y = (float)(sy * cx * cz - cy * sx * sz);
			q.z = (float)(cy * cx * sz - sy * sx * cz);
			q.w = (float)(cy * cx * cz + sy * sx * sz);
			return q;
		}
	}

	public static class Time
	{
		public static float fixedDeltaTime = 0.02f;
		public static float maximumDeltaTime = 0.3333333f;
		public static float timeScale = 1;
	}

	public static class Application
	{
		public static int targetFrameRate = -1;
	}

	public static class QualitySettings
	{
		public static int vSyncCount = 1;
	}

	public static class Screen
	{
		/// <summary>
		/// This height is fixed; in Unity it is the actual screen height.
		/// </summary>
		public static int height = 480;
	}

	// Loads the placeholder Resources/<path>.* beside the assemblies: a .mat is a Material, a .prefab
	// a GameObject with the components that the file lists, one type name a line.
	public static class Resources
	{
		public static Object Load(string path)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string[] found = Directory.GetFiles(Path.GetDirectoryName(file), Path.GetFileName(file) + ".*");
			if (found.Length == 0)
			{
				return null;
			}
			if (found[0].EndsWith(".mat"))
			{
				return new Material { name = Path.GetFileName(file) };
			}
			GameObject prefab = new GameObject(Path.GetFileName(file));
			foreach (string type in File.ReadAllLines(found[0]))
			{
				prefab.Attach((Component)Activator.CreateInstance(Type.GetType(type)));
			}
			return prefab;
		}

		public static Object Load(string path, Type type)
		{
			Object asset = Load(path);
			return type.IsInstanceOfType(asset) ? asset : null;
		}

		// Loaded assets are plain objects here: there is nothing to free.
		public static void UnloadUnusedAssets()
		{
		}
	}
}
