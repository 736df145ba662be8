/*
 * Runs one scripted session of the gf window and localization managers and prints each step: two
 * windows are built from GameObject trees, texts are loaded from the files named in args, both
 * windows are opened, the language is switched, and then they are closed and destroyed. Every hook
 * prints the window's visibility. OnLanguageChanged is wired to RefreshAllOpenedWindowData, so a
 * switch reprints the titles of the open windows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

// A game's own window: each hook prints what it sees, its texts through gfLocalizationManager.
public abstract class ExampleWindow : gfBasicWindow
{
	private GameObject m_Title;

	protected ExampleWindow(GameObject windowElementsRoot) : base(windowElementsRoot, true)
	{
	}

	protected abstract string TitleKey { get; }

	private void Print(string hook, string seen)
	{
		Debug.Log(string.Format("  {0}.{1}: {2}", GetType().Name, hook, seen));
	}

	protected override void OnWindowInitialize(Dictionary<string, GameObject> windowElements)
	{
		// Throws KeyNotFoundException if the window root has no element named Text_Title; both
		// roots built in Main have one.
		m_Title = windowElements["Text_Title"];
		Print("OnWindowInitialize", string.Join(", ", windowElements.Keys));
	}

	protected override void OnWindowRefreshData()
	{
		// Called before each open and on a language switch; a key with no text comes back as the
		// key prefixed with $, and an error is logged.
		Print("OnWindowRefreshData", m_Title.name + " = " + gfLocalizationManager.GetText(TitleKey));
	}

	protected override void OnBeforeWindowOpen() { Print("OnBeforeWindowOpen", "visible " + IsVisable()); }
	protected override void OnAfterWindowOpen() { Print("OnAfterWindowOpen", "visible " + IsVisable()); }
	protected override void OnBeforeWindowClose() { Print("OnBeforeWindowClose", "visible " + IsVisable()); }
	protected override void OnAfterWindowClose() { Print("OnAfterWindowClose", "visible " + IsVisable()); }
	protected override void OnWindowDestroy() { Print("OnWindowDestroy", "visible " + IsVisable()); }
}

public class MainMenuWindow : ExampleWindow
{
	public MainMenuWindow(GameObject windowElementsRoot) : base(windowElementsRoot) { }
	protected override string TitleKey { get { return "main_title"; } }
}

public class SettingsWindow : ExampleWindow
{
	public SettingsWindow(GameObject windowElementsRoot) : base(windowElementsRoot) { }
	protected override string TitleKey { get { return "settings_title"; } }

	protected override void OnAfterWindowOpen()
	{
		base.OnAfterWindowOpen();
		Debug.Log("  SettingsWindow shows " + gfLocalizationManager.GetText("volume"));
	}
}

public static class Program
{
	// What Unity does for a game: a root GameObject with named children, as a prefab would hold.
	private static GameObject MakeWindowRoot(string name, params string[] childNames)
	{
		var root = new GameObject(name);
		foreach (var childName in childNames)
		{
			new GameObject(childName).transform.SetParent(root.transform);
		}
		return root;
	}

	// What Unity does for a game: a text file under Assets as a TextAsset, named after the file.
	private static TextAsset LoadTextAsset(string path)
	{
		// A file at menu.txt becomes a TextAsset named menu; File.ReadAllText throws if the path
		// can't be read, which ends the run.
		return new TextAsset(File.ReadAllText(path)) { name = Path.GetFileNameWithoutExtension(path) };
	}

	public static int Main(string[] args)
	{
		if (args.Length < 2)
		{
			Console.Error.WriteLine("usage: example LANGUAGES_CONFIG TEXT_FILE...");
			return 2;
		}

		var windowsRoot = new GameObject("WindowsRoot");
		Debug.Log("-- build MainMenuWindow, set the windows root, build SettingsWindow");
		// MainMenuWindow is built before any windows root is set; the tests show SetWindowsRoot
		// moving windows already built under the new root.
		new MainMenuWindow(MakeWindowRoot("MainMenu", "Text_Title", "Button_Play", "Button_Settings"));
		gfWindowManager.SetWindowsRoot(windowsRoot.transform);
		new SettingsWindow(MakeWindowRoot("Settings", "Text_Title", "Slider_Volume"));
		Debug.Log("  windows under WindowsRoot: " + windowsRoot.transform.childCount);

		Debug.Log("-- load texts");
		var config = LoadTextAsset(args[0]);
		var textFiles = new TextAsset[args.Length - 1];
		for (int i = 1; i < args.Length; i++)
		{
			textFiles[i - 1] = LoadTextAsset(args[i]);
		}
		gfLocalizationManager.Load(config, textFiles);
		// Subscribed after Load and before the first SetLanguage, which also raises the event; no
		// window is open then, so nothing is refreshed.
		gfLocalizationManager.OnLanguageChanged += gfWindowManager.RefreshAllOpenedWindowData;
		// The config holds language names separated by |, e.g. English|Francais with a trailing
		// newline gives English and Francais, so the run starts in the first and switches to the
		// last.
		string[] languages = config.text.Trim().Split('|');
		gfLocalizationManager.SetLanguage(languages[0]);

		Debug.Log("-- open MainMenuWindow");
		// false keeps the window in focus open, so MainMenuWindow stays visible under
		// SettingsWindow.
		gfWindowManager.OpenWindow<MainMenuWindow>(false);
		Debug.Log("-- open SettingsWindow on top");
		gfWindowManager.OpenWindow<SettingsWindow>(false);
		Debug.Log("-- switch the language");
		// Refreshes both open windows through the subscription above, top first as the tests show,
		// reprinting titles in the last language.
		gfLocalizationManager.SetLanguage(languages[languages.Length - 1]);
		Debug.Log("-- go back to MainMenuWindow");
		gfWindowManager.CloseToWindow<MainMenuWindow>();
		Debug.Log("-- close all windows");
		gfWindowManager.CloseAllWindows();
		Debug.Log("-- destroy all windows");
		// Runs OnWindowDestroy on every built window and detaches their roots, so the count below
		// drops to 0.
		gfWindowManager.DestroyAllWindows();
		Debug.Log("  windows under WindowsRoot: " + windowsRoot.transform.childCount);
		return 0;
	}
}
