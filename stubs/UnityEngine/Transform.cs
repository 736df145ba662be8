// A stand-in for Unity's engine: UnityEngine.Transform, only what the gf library, its example and tests call.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform
	{
		private readonly GameObject m_GameObject;
		private readonly List<Transform> m_Children = new List<Transform>();
		private Transform m_Parent;

		internal Transform(GameObject gameObject)
		{
			m_GameObject = gameObject;
			localPosition = Vector3.zero;
			localScale = Vector3.one;
		}

		public string name
		{
			get { return m_GameObject.name; }
		}

		public GameObject gameObject
		{
			get { return m_GameObject; }
		}

		public Transform parent
		{
			get { return m_Parent; }
		}

		public int childCount
		{
			get { return m_Children.Count; }
		}

		public Vector3 localPosition { get; set; }

		public Vector3 localScale { get; set; }

		public Transform GetChild(int index)
		{
			return m_Children[index];
		}

		/// <summary>
		/// Unlike Unity, whose SetParent keeps world position by default, this stub only relinks;
		/// localPosition and localScale stay unchanged.
		/// </summary>
		public void SetParent(Transform parent)
		{
			if (m_Parent != null)
			{
				m_Parent.m_Children.Remove(this);
			}

			m_Parent = parent;
			if (m_Parent != null)
			{
				m_Parent.m_Children.Add(this);
			}
		}
	}
}
