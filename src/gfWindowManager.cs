/*
 * Static registry and open-window stack for gfBasicWindow instances. Each window registers itself
 * by runtime type from its constructor, GetWindow finds it by that type, and the top of the stack
 * is the window in focus. Open, close and refresh requests go through the gfBasicWindow adapters
 * so that the window's hooks run in order. SetWindowsRoot reparents every registered window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class gfWindowManager
{
	private gfWindowManager()
	{
	}

	private static Transform ms_WindowsRoot = null;

	/// <summary>
	/// 设置Windows Root节点。所有的Window都要挂在此节点下。
	/// </summary>
	/// <param name="windowsRoot">Windows root.</param>
	public static void SetWindowsRoot(Transform windowsRoot)
	{
		if (windowsRoot != null)
		{
			// Null is ignored. Windows built later pick this root up in their constructor through
			// GetWindowsRootAdapter, and windows already registered are reparented below with zero
			// position and unit scale.
			ms_WindowsRoot = windowsRoot;

			if (ms_SearchCache.Count > 0)
			{
				foreach (var key in ms_SearchCache.Keys)
				{
					var window = ms_SearchCache[key];
					var setWindowElementsRootParentAdapter = new gfBasicWindow.SetWindowElementsRootParentAdapter();
					setWindowElementsRootParentAdapter.SetWindowElementsRootParent(window, ms_WindowsRoot);
				}
			}
		}
	}

	private static readonly Stack<gfBasicWindow> ms_VisibleWindowStack = new Stack<gfBasicWindow>();

	/// <summary>
	/// Keyed by exact runtime type, so GetWindow&lt;T&gt; with T a base class finds nothing unless
	/// that base type itself was registered.
	/// </summary>
	private static readonly Dictionary<Type, gfBasicWindow> ms_SearchCache = new Dictionary<Type, gfBasicWindow>();

	/// <summary>
	/// Gets the window by specified type.
	/// </summary>
	/// <returns>The window.</returns>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T GetWindow<T>() where T : gfBasicWindow
	{
		gfBasicWindow window = null;
		if (ms_SearchCache.TryGetValue(typeof(T), out window))
		{
			return window as T;
		}

		return null;
	}

	public static void OpenWindow<T>(bool closeInFocusWindow) where T : gfBasicWindow
	{
		var window = GetWindow<T>();
		if (window != null)
		{
			// A window already anywhere on the stack is refused, not moved to the top.
			if (!ms_VisibleWindowStack.Contains(window))
			{
				// Only the current top is closed before the push: with A and B open and B on top,
				// opening C with true leaves A and C open.
				if (closeInFocusWindow)
				{
					CloseInFocusWindow();
				}

				ms_VisibleWindowStack.Push(window);
				SetWindowVisible(window, true);
			}
			else
			{
				Debug.LogError(string.Format("Window({0})已打开，不能重复打开。", typeof(T)));
			}
		}
		else
		{
			Debug.LogError(string.Format("Scene中没有创建类型为{0}的Window。", typeof(T)));
		}
	}

	public static void CloseInFocusWindow()
	{
		//if no window open, do nothing.
		if (ms_VisibleWindowStack.Count == 0)
		{
			return;
		}

		var window = ms_VisibleWindowStack.Pop();
		SetWindowVisible(window, false);
	}

	public static void CloseAllWindows()
	{
		while (ms_VisibleWindowStack.Count > 0)
		{
			var window = ms_VisibleWindowStack.Pop();
			SetWindowVisible(window, false);
		}
	}

	public static void CloseToWindow<T>() where T : gfBasicWindow
	{
		var window = GetWindow<T>();
		if (window != null && ms_VisibleWindowStack.Contains(window))
		{
			// The loop stops with the target on top, so the target stays open: with A, B, C open
			// (C on top), CloseToWindow<A>() closes C and then B.
			while (ms_VisibleWindowStack.Peek() != window)
			{
				var visibleWindow = ms_VisibleWindowStack.Pop();
				SetWindowVisible(visibleWindow, false);
			}
		}
		else
		{
			Debug.LogError(string.Format("Window({0})没有被Open，不能执行Close操作。", typeof(T)));
		}
	}

	public static void RefreshWindowData<T>() where T : gfBasicWindow
	{
		RefreshOpenedWindowData(GetWindow<T>(), typeof(T));
	}

	//refresh following data. Call this when change language.
	public static void RefreshAllOpenedWindowData()
	{
		if (ms_VisibleWindowStack.Count == 0)
		{
			return;
		}

		// ToArray lists the stack from top to bottom, so the focused window refreshes first;
		// RefreshOpenedWindowData skips windows whose root is inactive or null.
		var visibleWindows = ms_VisibleWindowStack.ToArray();
		foreach (var window in visibleWindows)
		{
			RefreshOpenedWindowData(window, window.GetType());
		}
	}

	public static void DestroyAllWindows()
	{
		// The stack is emptied without running any close hooks, so each window only gets
		// OnWindowDestroy before its root is destroyed.
		ms_VisibleWindowStack.Clear();

		if (ms_SearchCache.Count > 0)
		{
			foreach (var key in ms_SearchCache.Keys)
			{
				var window = ms_SearchCache[key];
				//for gc, call destory explicitly.
				var destroyAdapter = new gfBasicWindow.DestroyWindowAdapter();
				destroyAdapter.DestroyWindow(window);
			}

			// After clearing, a new instance of a type registered earlier can register again.
			ms_SearchCache.Clear();
		}
	}

	#region private functions

	private static void RefreshOpenedWindowData(gfBasicWindow window, Type windowType)
	{
		if (window != null)
		{
			if (window.IsVisable())
			{
				var refreshDataAdapter = new gfBasicWindow.RefreshDataAdapter();
				refreshDataAdapter.RefreshData(window);
			}
		}
		else
		{
			Debug.LogError(string.Format("Window({0})没有被创建，不能执行RefreshData操作。", windowType));
		}
	}

	private static void SetWindowVisible(gfBasicWindow window, bool visible)
	{
		var setWindowVisibleAdapter = new gfBasicWindow.SetWindowVisibleAdapter();
		setWindowVisibleAdapter.SetVisible(window, visible);
	}
	#endregion

	#region Adapters

	public class AddWindowAdapter
	{
		public void AddWindow(gfBasicWindow window)
		{
			AddWindowToCache(window);
		}
	}

	public class GetWindowsRootAdapter
	{
		public Transform GetWindowsRoot()
		{
			return ms_WindowsRoot;
		}
	}

	#endregion

	#region private function

	private static void AddWindowToCache(gfBasicWindow window)
	{
		var type = window.GetType();
		if (!ms_SearchCache.ContainsKey(type))
		{
			ms_SearchCache.Add(type, window);
		}
		else
		{
			// The duplicate is not cached, so GetWindow only ever returns the first instance of a
			// type.
			Debug.LogError(string.Format("gfWindowManager中已存在类型为{0}的Window。每个Window类只允许New一次。", window.GetType()));
		}
	}

	#endregion
}
