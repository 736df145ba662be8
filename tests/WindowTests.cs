/*
 * Checks gfWindowManager and gfBasicWindow through three window types that append each hook, with
 * the window's visibility, to one static list, so tests can compare exact hook sequences. The
 * manager keeps one window per type, hence WindowA, WindowB and WindowC. The manager's state is
 * static, so the constructor destroys all windows, sets a fresh windows root and clears the list
 * before every test. BuildAndOpen then builds all three windows and opens the ones named, leaving
 * a known stack.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public abstract class RecordingWindow : gfBasicWindow
{
	/// <summary>
	/// Shared by every window and every test; cleared by the constructor and by BuildAndOpen.
	/// </summary>
	public static readonly List<string> ms_Hooks = new List<string>();
	public readonly Dictionary<string, GameObject> m_Elements = new Dictionary<string, GameObject>();

	protected RecordingWindow(GameObject root, bool logErrorIfWindowElementRepeated) : base(root, logErrorIfWindowElementRepeated)
	{
	}

	private void Record(string hook)
	{
		// Entries look like WindowB.BeforeOpen:False, with visibility read when the hook runs.
		ms_Hooks.Add(string.Format("{0}.{1}:{2}", GetType().Name, hook, IsVisable()));
	}

	protected override void OnWindowInitialize(Dictionary<string, GameObject> windowElements)
	{
		foreach (var pair in windowElements)
		{
			// Add throws on a repeated key, so the library must pass unique names; for repeated
			// children it passes the first.
			m_Elements.Add(pair.Key, pair.Value);
		}
		Record("Initialize");
	}

	protected override void OnWindowRefreshData() { Record("Refresh"); }
	protected override void OnBeforeWindowOpen() { Record("BeforeOpen"); }
	protected override void OnAfterWindowOpen() { Record("AfterOpen"); }
	protected override void OnBeforeWindowClose() { Record("BeforeClose"); }
	protected override void OnAfterWindowClose() { Record("AfterClose"); }
	protected override void OnWindowDestroy() { Record("Destroy"); }
}

public class WindowA : RecordingWindow
{
	public WindowA(GameObject root, bool logErrorIfWindowElementRepeated) : base(root, logErrorIfWindowElementRepeated) { }
}

public class WindowB : RecordingWindow
{
	public WindowB(GameObject root, bool logErrorIfWindowElementRepeated) : base(root, logErrorIfWindowElementRepeated) { }
}

public class WindowC : RecordingWindow
{
	public WindowC(GameObject root, bool logErrorIfWindowElementRepeated) : base(root, logErrorIfWindowElementRepeated) { }
}

public class WindowTests
{
	private readonly GameObject m_WindowsRoot = new GameObject("WindowsRoot");

	public WindowTests()
	{
		// Without this, the window of each type built in an earlier test would stay registered,
		// and a new one of that type would be refused.
		gfWindowManager.DestroyAllWindows();
		gfWindowManager.SetWindowsRoot(m_WindowsRoot.transform);
		RecordingWindow.ms_Hooks.Clear();
	}

	private static GameObject MakeChild(string name, GameObject parent)
	{
		var child = new GameObject(name);
		child.transform.SetParent(parent.transform);
		return child;
	}

	// Builds windows A, B and C and opens those named, in that order; the hooks seen so far are cleared.
	private static RecordingWindow[] BuildAndOpen(params string[] opened)
	{
		// Each constructor registers its window; opening with false keeps earlier windows open, so
		// opening A and B gives a stack with B on top and both visible.
		var windows = new RecordingWindow[] { new WindowA(new GameObject("A"), true), new WindowB(new GameObject("B"), true), new WindowC(new GameObject("C"), true) };
		foreach (var name in opened)
		{
			if (name == "A") gfWindowManager.OpenWindow<WindowA>(false);
			if (name == "B") gfWindowManager.OpenWindow<WindowB>(false);
			if (name == "C") gfWindowManager.OpenWindow<WindowC>(false);
		}
		RecordingWindow.ms_Hooks.Clear();
		return windows;
	}

	[Fact]
	public void BuildWindowHandsAllElementsAndLeavesRootHiddenUnderWindowsRootAtOrigin()
	{
		var root = new GameObject("Root");
		// Nested Root, Panel, Button: the elements include the root itself and a grandchild, not
		// just direct children.
		MakeChild("Button", MakeChild("Panel", root));

		var window = new WindowA(root, true);

		Assert.Equal(new[] { "Root", "Panel", "Button" }, window.m_Elements.Keys);
		// Initialize sees the window as visible, yet the root is inactive once the constructor
		// returns.
		Assert.Equal(new[] { "WindowA.Initialize:True" }, RecordingWindow.ms_Hooks);
		Assert.False(root.activeSelf);
		Assert.Same(m_WindowsRoot.transform, root.transform.parent);
		Assert.Equal(Vector3.zero, root.transform.localPosition);
		Assert.Equal(Vector3.one, root.transform.localScale);
		Assert.Same(window, gfWindowManager.GetWindow<WindowA>());
		Assert.Null(gfWindowManager.GetWindow<WindowB>());
	}

	[Fact]
	public void BuildWindowKeepsFirstOfRepeatedNameAndLogsItOnlyWhenAsked()
	{
		var logged = new GameObject("Logged");
		var first = MakeChild("Label", logged);
		MakeChild("Label", logged);
		var silent = new GameObject("Silent");
		MakeChild("Label", silent);
		MakeChild("Label", silent);
		WindowA window = null;

		var errors = TestLog.CaptureErrors(() => window = new WindowA(logged, true));
		// false turns off the error for a repeated name.
		var silentErrors = TestLog.CaptureErrors(() => new WindowB(silent, false));

		Assert.Same(first, window.m_Elements["Label"]);
		Assert.Contains("Label", Assert.Single(errors));
		Assert.Contains("WindowA", errors[0]);
		Assert.Empty(silentErrors);
	}

	[Fact]
	public void BuildWindowWithNullRootRegistersAndSecondOfSameTypeIsRefused()
	{
		// A null root is accepted and reads as not visible; a second WindowA still runs Initialize
		// but is refused with one error, and the first stays registered.
		var window = new WindowA(null, true);

		var errors = TestLog.CaptureErrors(() => new WindowA(null, true));

		Assert.Equal(new[] { "WindowA.Initialize:False", "WindowA.Initialize:False" }, RecordingWindow.ms_Hooks);
		Assert.Contains("WindowA", Assert.Single(errors));
		Assert.Same(window, gfWindowManager.GetWindow<WindowA>());
	}

	[Fact]
	public void SetWindowsRootMovesWindowsBuiltBeforeAndIgnoresNull()
	{
		var before = new GameObject("Before");
		new WindowA(before, true);
		var windowsRoot = new GameObject("NewWindowsRoot");

		gfWindowManager.SetWindowsRoot(windowsRoot.transform);
		// Null is ignored, so WindowB below still lands under NewWindowsRoot.
		gfWindowManager.SetWindowsRoot(null);
		var after = new GameObject("After");
		new WindowB(after, true);

		Assert.Equal(0, m_WindowsRoot.transform.childCount);
		Assert.Same(windowsRoot.transform, before.transform.parent);
		Assert.Same(windowsRoot.transform, after.transform.parent);
	}

	[Fact]
	public void OpenWindowRunsHooksInOrderAndClosesWindowInFocusWhenAsked()
	{
		var windows = BuildAndOpen("A");

		// true closes A before B opens; B is refreshed while hidden and becomes visible only after
		// BeforeOpen.
		gfWindowManager.OpenWindow<WindowB>(true);

		Assert.Equal(new[] { "WindowA.BeforeClose:True", "WindowA.AfterClose:False", "WindowB.Refresh:False", "WindowB.BeforeOpen:False", "WindowB.AfterOpen:True" }, RecordingWindow.ms_Hooks);
		Assert.False(windows[0].IsVisable());
		Assert.True(windows[1].IsVisable());
	}

	[Fact]
	public void OpenWindowAlreadyOpenOrNeverBuiltIsLoggedAndChangesNothing()
	{
		var window = new WindowA(new GameObject("A"), true);
		gfWindowManager.OpenWindow<WindowA>(false);
		RecordingWindow.ms_Hooks.Clear();

		var errors = TestLog.CaptureErrors(() =>
		{
			// A is already open and B was never built; each logs, and neither runs a hook.
			gfWindowManager.OpenWindow<WindowA>(true);
			gfWindowManager.OpenWindow<WindowB>(true);
		});

		Assert.Equal(2, errors.Length);
		Assert.Contains("WindowA", errors[0]);
		Assert.Contains("WindowB", errors[1]);
		Assert.Empty(RecordingWindow.ms_Hooks);
		Assert.True(window.IsVisable());
	}

	[Fact]
	public void CloseInFocusWindowClosesOnlyTheTopAndNothingWhenNoneIsOpen()
	{
		var windows = BuildAndOpen("A", "B");

		gfWindowManager.CloseInFocusWindow();
		Assert.Equal(new[] { "WindowB.BeforeClose:True", "WindowB.AfterClose:False" }, RecordingWindow.ms_Hooks);
		Assert.True(windows[0].IsVisable());

		// The second call closes A; the third finds no open window and adds no hooks, leaving 4.
		gfWindowManager.CloseInFocusWindow();
		gfWindowManager.CloseInFocusWindow();
		Assert.Equal(4, RecordingWindow.ms_Hooks.Count);
		Assert.False(windows[0].IsVisable());
	}

	[Fact]
	public void CloseAllWindowsClosesTopFirst()
	{
		var windows = BuildAndOpen("A", "B", "C");

		gfWindowManager.CloseAllWindows();

		Assert.Equal(new[] { "WindowC.BeforeClose:True", "WindowC.AfterClose:False", "WindowB.BeforeClose:True", "WindowB.AfterClose:False", "WindowA.BeforeClose:True", "WindowA.AfterClose:False" }, RecordingWindow.ms_Hooks);
		Assert.All(windows, window => Assert.False(window.IsVisable()));
	}

	[Fact]
	public void CloseToWindowClosesWindowsAboveItAndLogsAWindowNotOpen()
	{
		var windows = BuildAndOpen("A", "B", "C");

		// Closes C and B, leaving A open; B is then no longer open, so CloseToWindow<WindowB>
		// logs, and one more close empties the stack.
		gfWindowManager.CloseToWindow<WindowA>();
		Assert.True(windows[0].IsVisable());
		Assert.False(windows[1].IsVisable());
		Assert.False(windows[2].IsVisable());

		var errors = TestLog.CaptureErrors(() => gfWindowManager.CloseToWindow<WindowB>());
		Assert.Contains("WindowB", Assert.Single(errors));

		gfWindowManager.CloseInFocusWindow();
		Assert.False(windows[0].IsVisable());
	}

	[Fact]
	public void RefreshWindowDataRefreshesOnlyShownWindows()
	{
		BuildAndOpen("A", "B");
		gfWindowManager.CloseInFocusWindow();
		RecordingWindow.ms_Hooks.Clear();

		gfWindowManager.RefreshWindowData<WindowA>();
		// B was closed above, so refreshing it does nothing; only shown windows run the hook.
		gfWindowManager.RefreshWindowData<WindowB>();
		Assert.Equal(new[] { "WindowA.Refresh:True" }, RecordingWindow.ms_Hooks);

		gfWindowManager.OpenWindow<WindowC>(false);
		RecordingWindow.ms_Hooks.Clear();
		// Refreshes the open stack top first, C then A; B stays closed.
		gfWindowManager.RefreshAllOpenedWindowData();
		Assert.Equal(new[] { "WindowC.Refresh:True", "WindowA.Refresh:True" }, RecordingWindow.ms_Hooks);

		gfWindowManager.DestroyAllWindows();
		// After destroying, A is no longer registered, so refreshing it logs.
		var errors = TestLog.CaptureErrors(() => gfWindowManager.RefreshWindowData<WindowA>());
		Assert.Contains("WindowA", Assert.Single(errors));
	}

	[Fact]
	public void DestroyAllWindowsDestroysRootsAndEmptiesStackAndRegistry()
	{
		BuildAndOpen("A");

		gfWindowManager.DestroyAllWindows();
		gfWindowManager.CloseInFocusWindow();

		// Every built window runs Destroy, open or not. The empty hook list after
		// CloseInFocusWindow shows the stack was emptied, and a new WindowA is accepted because
		// the registry is empty too.
		Assert.Equal(new[] { "WindowA.Destroy:True", "WindowB.Destroy:False", "WindowC.Destroy:False" }, RecordingWindow.ms_Hooks);
		Assert.Equal(0, m_WindowsRoot.transform.childCount);
		Assert.Null(gfWindowManager.GetWindow<WindowA>());
		Assert.Empty(TestLog.CaptureErrors(() => new WindowA(null, true)));
	}
}
