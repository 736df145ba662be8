/*
 * Static store of localised strings per language. Load reads a '|'-separated list of language
 * names and text files of key=value lines, building one key-to-text dictionary per language.
 * SetLanguage selects one of them and raises OnLanguageChanged, and GetText reads from the
 * selection. Clear resets everything so that Load may run again.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class gfLocalizationManager
{
	public static System.Action OnLanguageChanged;

	private static readonly Dictionary<string, Dictionary<string, string>> ms_AllTextDataCache = new Dictionary<string, Dictionary<string, string>>();

	private static string ms_UsedLanguage = null;
	private static Dictionary<string, string> ms_UsedTextCacheDic = null;

	private static bool ms_IsLoaded = false;
	private const char TEXT_SEPARATOR = '|';

	private gfLocalizationManager() { }

	public static void Load(TextAsset languagesConfigFile, TextAsset[] localizationFiles)
	{
		if (languagesConfigFile == null || localizationFiles == null || localizationFiles.Length == 0)
		{
			return;
		}

		if (ms_IsLoaded)
		{
			Debug.LogError("本地化数据已加载，重新加载数据前请先调用gfLocalizationManager.Clear方法清除已加载的数据。");
			return;
		}

		// Position matters: the i-th name here labels the i-th '|'-separated value on each line.
		// For example, with "cn|en" the line "title=A|B" stores title as A for cn and B for en.
		var languages = languagesConfigFile.text.Trim().Split(TEXT_SEPARATOR);
		int languageCount = languages.Length;

		var textDataCache = new Dictionary<string, string>[languages.Length];
		for (int i = 0; i < languageCount; i++)
		{
			textDataCache[i] = new Dictionary<string, string>();
		}

		for (int i = 0; i < localizationFiles.Length; i++)
		{
			TextAsset textFile = localizationFiles[i];
			var lines = textFile.text.Replace("\r", "").Split('\n');
			for (int j = 0; j < lines.Length; j++)
			{
				if (lines[j].Trim().Length == 0)
				{
					continue;
				}

				// Each non-blank line is "key=v0|v1|...". Only the first '=' separates the key,
				// so a value may hold '='; a line with no '=' throws here.
				string[] textKeyValuePairs = lines[j].Trim().Split(new char[] { '=' }, 2);
				// Only the whole line is trimmed, so spaces around '=' or '|' stay in the key and
				// values: "k = a|b" gives key "k " and the values " a" and "b".
				string key = textKeyValuePairs[0];
				string[] values = textKeyValuePairs[1].Split(TEXT_SEPARATOR);

				int valueCount = values.Length;

				if (valueCount != languageCount)
				{
					Debug.LogError(string.Format("本地化文件({0}.txt)第{1}行文本中本地化数据的个数（{2}）与语言数量（{3}）不一致，请检查错误！", textFile.name, j + 1, valueCount, languageCount));
					// Nothing is added to ms_AllTextDataCache and ms_IsLoaded stays false, so Load
					// can run again.
					return;
				}

				for (int k = 0; k < valueCount; k++)
				{
					textDataCache[k].Add(key, values[k]);
				}
			}
		}

		for (int i = 0; i < textDataCache.Length; i++)
		{
			ms_AllTextDataCache.Add(languages[i], textDataCache[i]);
		}

		ms_IsLoaded = true;
	}

	/// <summary>
	/// 设置语言。
	/// </summary>
	/// <param name="lauguage">Lauguage.</param>
	public static void SetLanguage(string lauguage)
	{
		Dictionary<string, string> langDic = null;
		// An unknown language logs an error and keeps the current selection. A known language
		// fires OnLanguageChanged, even when it is the one already set.
		if (ms_AllTextDataCache.TryGetValue(lauguage, out langDic))
		{
			ms_UsedLanguage = lauguage;
			ms_UsedTextCacheDic = langDic;
			Debug.Log(string.Format("设置语言为：{0}", lauguage));

			if (OnLanguageChanged != null)
			{
				OnLanguageChanged();
			}
		}
		else
		{
			Debug.LogError(string.Format("设置了本地化不支持的语言：{0}，请检查是否加载了此语言的本地化数据。", lauguage));
		}
	}

	public static string GetText(string localizationKey)
	{
		string text = null;

		if (ms_UsedTextCacheDic != null && ms_UsedTextCacheDic.TryGetValue(localizationKey, out text))
		{
			return text;
		}

		//error log.
		Debug.LogError(string.Format("不存在Key为{0}的{1}本地化文本", localizationKey, ms_UsedLanguage));
		// With no language set or a missing key, the key comes back prefixed, so GetText("title")
		// returns "$title".
		return "$" + localizationKey;
	}

	/// <summary>
	/// 删除加载的数据及缓存。
	/// </summary>
	public static void Clear()
	{
		// OnLanguageChanged subscribers are not removed.
		ms_UsedLanguage = null;
		ms_UsedTextCacheDic = null;
		ms_AllTextDataCache.Clear();
		ms_IsLoaded = false;
	}
}
