using UnityEngine;

namespace FentaTia
{
	/// <summary>
	/// Runs coroutines that must outlive the object that starts them, as
	/// Singleton&lt;GeekyExtensions&gt;.Instance.
	/// </summary>
	public class GeekyExtensions : MonoBehaviour
	{
	}

	public interface IKillable
	{
		void Die(float delay = 0);
	}

	public static class GeekyExtensionMethods
	{
		/// <summary>A live copy of the prefab.</summary>
		public static GameObject Spawn(this GameObject prefab)
		{
			return Object.Instantiate(prefab);
		}

		public static GameObject Spawn(this GameObject prefab, Vector3 position, Quaternion rotation)
		{
			return Object.Instantiate(prefab, position, rotation);
		}

		/// <summary>The width of the orthographic view in world units.</summary>
		public static float GetWidth(this Camera camera)
		{
			return camera.GetHeight() * camera.aspect;
		}

		/// <summary>The height of the orthographic view in world units.</summary>
		public static float GetHeight(this Camera camera)
		{
			return camera.orthographicSize * 2f;
		}

		/// <summary>Unity's null: true for a destroyed object too.</summary>
		public static bool IsNull(this Object obj)
		{
			return obj == null;
		}

		public static T GetRandomValue<T>(this T[] array)
		{
			return array[Random.Range(0, array.Length)];
		}
	}
}
