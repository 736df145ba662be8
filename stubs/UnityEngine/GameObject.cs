// A stand-in for Unity's engine: UnityEngine.GameObject, only what the gf library, its example and tests call.

namespace UnityEngine
{
	public class GameObject : Object
	{
		private readonly Transform m_Transform;
		private bool m_ActiveSelf = true;

		public GameObject(string name)
		{
			this.name = name;
			m_Transform = new Transform(this);
		}

		public Transform transform
		{
			get { return m_Transform; }
		}

		public bool activeSelf
		{
			get { return m_ActiveSelf; }
		}

		public void SetActive(bool value)
		{
			m_ActiveSelf = value;
		}
	}
}
