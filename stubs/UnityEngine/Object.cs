// A stand-in for Unity's engine: UnityEngine.Object, only what the gf library, its example and tests call.

namespace UnityEngine
{
	public class Object
	{
		public string name { get; set; }

		public static void Destroy(Object obj)
		{
			var gameObject = obj as GameObject;
			if (gameObject != null)
			{
				gameObject.transform.SetParent(null);
			}
		}
	}
}
