/*
 * Base for UI windows built on a GameObject hierarchy. The constructor gathers every descendant
 * into a name-keyed dictionary for OnWindowInitialize, hides the root, parents it under the
 * manager's windows root and registers the instance with gfWindowManager. From then on the manager
 * drives the window through the nested adapters: opening runs refresh, before-open, activation and
 * after-open, and closing runs before-close, deactivation and after-close.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class gfBasicWindow
{
	// Window对应的Window Root。
	private GameObject m_WindowElementsRoot;

	// Window要不要报Error.
	private bool m_LogErrorIfWindowElementRepeated = true;

	/// <summary>
	/// Window Root是定义在Prefab上，其所有的Child GameObject都会默认添加到WindowElements dictionary中。<br/>
	/// 继承gfBasicWindow的子类，构建Window Container时有以下需要注意的地方：
	///		1.Game Object名字必须是唯一的，并最好以名字的前缀表明其Node Type。
	///		2.字典WindowElement的Key值默认今对应Scene中节点的Name属性，所以不推荐在Inspector中修改名字。
	/// </summary>
	/// <param name="windowElementsRoot">Window的根节点。</param>
	/// <param name="logErrorIfWindowElementRepeated">Window中的每个元素的名字都必须是唯一的。</param>
	public gfBasicWindow(GameObject windowElementsRoot, bool logErrorIfWindowElementRepeated)
	{
		m_WindowElementsRoot = windowElementsRoot;
		m_LogErrorIfWindowElementRepeated = logErrorIfWindowElementRepeated;

		if (m_WindowElementsRoot != null)
		{
			//为了让所有window在Init时即绘制，必须将window设为Visible。但Init结束后设回Invisible
			m_WindowElementsRoot.transform.localPosition = Vector3.up * -100000f;
			m_WindowElementsRoot.SetActive(true);
		}

		Dictionary<string, GameObject> windowElementsDic = GetAllWindowElements(m_WindowElementsRoot);

		// This virtual call runs inside the base constructor, before the subclass constructor
		// body, so any field that body assigns is still unset when OnWindowInitialize reads it.
		OnWindowInitialize(windowElementsDic);
		//after OnWindowInt is called, all elements in parameter dictionary are not used anymore.
		windowElementsDic.Clear();
		windowElementsDic = null;

		if (m_WindowElementsRoot != null)
		{
			m_WindowElementsRoot.SetActive(false);
			//将window放到windowsRoot下。
			var getWindowsRootAdapter = new gfWindowManager.GetWindowsRootAdapter();
			// If gfWindowManager.SetWindowsRoot has not run yet, this parent is null, which Unity
			// treats as the scene root; a later SetWindowsRoot call reparents every registered
			// window.
			SetWindowElementsRootParent(getWindowsRootAdapter.GetWindowsRoot());
		}

		var addWindowAdapter = new gfWindowManager.AddWindowAdapter();
		addWindowAdapter.AddWindow(this);
	}

	public bool IsVisable()
	{
		// Uses activeSelf, so a window whose own root is active counts as visible even under an
		// inactive parent; a null root is never visible.
		return m_WindowElementsRoot != null && m_WindowElementsRoot.activeSelf;
	}

	/// <summary>
	/// 初始化Window：得到Window中的所有子节点，并设置Window的初始状态。
	///	初始化时Window先被设为可见，初始化结束后再设为不可见，
	///目的是让unity绘制Window的UI元素
	/// </summary>
	/// <param name="windowElements">Window里面包含的所有功能节点的集合。用来获取Window里面需要被隐藏或显示的功能节点</param>
	protected abstract void OnWindowInitialize(Dictionary<string, GameObject> windowElements);

	/// <summary>
	/// Call when open window.
	/// </summary>
	protected abstract void OnWindowRefreshData();

	protected abstract void OnBeforeWindowOpen();
	protected abstract void OnAfterWindowOpen();

	protected abstract void OnBeforeWindowClose();
	protected abstract void OnAfterWindowClose();

	protected abstract void OnWindowDestroy();

	private void SetWindowElementsRootParent(Transform parent)
	{
		if (m_WindowElementsRoot != null)
		{
			var thisTransform = m_WindowElementsRoot.transform;
			thisTransform.SetParent(parent);
			// Puts the window back at the root origin after the offscreen position set during
			// construction.
			thisTransform.localPosition = Vector3.zero;
			thisTransform.localScale = Vector3.one;
		}
	}

	private void SetVisible(bool visible)
	{
		if (visible)
		{
			OnWindowRefreshData();
			OnBeforeWindowOpen();

			if (m_WindowElementsRoot != null)
			{
				m_WindowElementsRoot.SetActive(true);
			}

			OnAfterWindowOpen();
		}
		else
		{
			OnBeforeWindowClose();

			if (m_WindowElementsRoot != null)
			{
				m_WindowElementsRoot.SetActive(false);
			}

			OnAfterWindowClose();
		}
	}

	private Dictionary<string, GameObject> GetAllWindowElements(GameObject windowElementsRoot)
	{
		Dictionary<string, GameObject> windowElementsDic = new Dictionary<string, GameObject>();
		if (windowElementsRoot != null)
		{
			// The root's own name is a key as well, so a descendant with that name is treated as a
			// duplicate.
			windowElementsDic.Add(windowElementsRoot.name, windowElementsRoot);
			AddChildWindowElements(windowElementsDic, windowElementsRoot);
		}

		return windowElementsDic;
	}

	private void AddChildWindowElements(Dictionary<string, GameObject> windowElementsContainer, GameObject windowElementsRoot)
	{
		var root = windowElementsRoot.transform;
		int count = root.childCount;
		for (int i = 0; i < count; i++)
		{
			// Children are walked depth first in index order, and "first" means first in that
			// order: with children Group (index 0, holding Btn) and Btn (index 1), Group/Btn is
			// kept and the direct child Btn is skipped.
			var child = root.GetChild(i);
			// Only the first GameObject with a given name is kept; a later duplicate is skipped, and
			// logged when m_LogErrorIfWindowElementRepeated is true, but its subtree is still walked.
			if (!windowElementsContainer.ContainsKey(child.name))
			{
				windowElementsContainer.Add(child.name, child.gameObject);
			}
			else if (m_LogErrorIfWindowElementRepeated)
			{
				Debug.LogError(string.Format("Window({0})中存在重复名字的元素：{1}，只保留第一个。", GetType(), child.name));
			}

			if (child.childCount > 0)
			{
				AddChildWindowElements(windowElementsContainer, child.gameObject);
			}
		}
	}

	private void Destroy()
	{
		// The subclass hook runs before the root goes to Object.Destroy, which Unity defers to the
		// end of the frame, so the hook can still reach its elements.
		OnWindowDestroy();
		Object.Destroy(m_WindowElementsRoot);
	}

	#region Adapters

	/// <summary>
	/// A nested class may call its outer class's private members, so these stateless adapters let
	/// gfWindowManager show, refresh, reparent and destroy a window without making those members
	/// public.
	/// </summary>
	public class SetWindowVisibleAdapter
	{
		public void SetVisible(gfBasicWindow window, bool visible)
		{
			window.SetVisible(visible);
		}
	}

	public class DestroyWindowAdapter
	{
		public void DestroyWindow(gfBasicWindow window)
		{
			window.Destroy();
		}
	}

	public class RefreshDataAdapter
	{
		public void RefreshData(gfBasicWindow window)
		{
			window.OnWindowRefreshData();
		}
	}

	public class SetWindowElementsRootParentAdapter
	{
		public void SetWindowElementsRootParent(gfBasicWindow window, Transform parent)
		{
			window.SetWindowElementsRootParent(parent);
		}
	}

	#endregion Adapters
}
