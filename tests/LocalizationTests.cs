/*
 * Checks gfLocalizationManager against in-memory TextAssets: a config of language names split by
 * |, and text files of key=value lines with one |-separated value per language. The manager is
 * static, so the constructor clears it and replaces the change handler with a counter before each
 * test. TestLog captures what Debug.LogError prints, and that is how failures are asserted.
 */
using UnityEngine;
using Xunit;

public class LocalizationTests
{
	private int m_LanguageChanges;

	public LocalizationTests()
	{
		gfLocalizationManager.Clear();
		// Assignment, not +=, so counters from earlier test instances are dropped.
		gfLocalizationManager.OnLanguageChanged = () => m_LanguageChanges++;
	}

	private static TextAsset Asset(string name, string text)
	{
		return new TextAsset(text) { name = name };
	}

	private static TextAsset Config()
	{
		return Asset("languages", "English|Francais\n");
	}

	private static TextAsset[] Texts()
	{
		// CRLF endings and a blank line are accepted, as the tests reading hello and play show.
		return new[] { Asset("menu", "hello=Hi|Salut\r\n\r\nplay=Play|Jouer\n") };
	}

	[Fact]
	public void LoadReadsEveryFileAndKeepsEqualsSignsInValues()
	{
		// Only the first = splits the key from the values, so sum maps to 1+1=2 in both languages.
		gfLocalizationManager.Load(Config(), new[] { Texts()[0], Asset("sums", "sum=1+1=2|1+1=2") });
		gfLocalizationManager.SetLanguage("Francais");

		Assert.Equal("Salut", gfLocalizationManager.GetText("hello"));
		Assert.Equal("Jouer", gfLocalizationManager.GetText("play"));
		Assert.Equal("1+1=2", gfLocalizationManager.GetText("sum"));
	}

	[Fact]
	public void LoadIgnoresMissingArgumentsAndRefusesASecondLoad()
	{
		// A null config or a null or empty text list logs nothing and does not count as a load,
		// since the fourth call still succeeds.
		var errors = TestLog.CaptureErrors(() =>
		{
			gfLocalizationManager.Load(null, Texts());
			gfLocalizationManager.Load(Config(), null);
			gfLocalizationManager.Load(Config(), new TextAsset[0]);
			gfLocalizationManager.Load(Config(), Texts());
		});
		Assert.Empty(errors);

		// A second load logs once and keeps the first texts, so bye stays unknown and reads as
		// $bye.
		errors = TestLog.CaptureErrors(() => gfLocalizationManager.Load(Config(), new[] { Asset("more", "bye=Bye|Salut") }));
		gfLocalizationManager.SetLanguage("English");

		Assert.Single(errors);
		Assert.Equal("Hi", gfLocalizationManager.GetText("hello"));
		Assert.Equal("$bye", gfLocalizationManager.GetText("bye"));
	}

	[Fact]
	public void LoadWithAWrongCountOfValuesLogsFileAndLineLoadsNothingAndCanRunAgain()
	{
		var errors = TestLog.CaptureErrors(() =>
		{
			gfLocalizationManager.Load(Config(), new[] { Asset("menu", "hello=Hi|Salut\nbad=Only one") });
			gfLocalizationManager.SetLanguage("English");
		});

		Assert.Equal(2, errors.Length);
		Assert.Contains("menu.txt", errors[0]);
		Assert.Contains("第2行", errors[0]);
		Assert.Empty(TestLog.CaptureErrors(() => gfLocalizationManager.Load(Config(), Texts())));
	}

	[Fact]
	public void SetLanguageSwitchesTextsAndAnUnknownOneChangesNothing()
	{
		gfLocalizationManager.Load(Config(), Texts());
		gfLocalizationManager.SetLanguage("English");
		gfLocalizationManager.SetLanguage("Francais");

		// An unknown language logs, raises no change event and keeps Francais.
		var errors = TestLog.CaptureErrors(() => gfLocalizationManager.SetLanguage("Deutsch"));

		Assert.Contains("Deutsch", Assert.Single(errors));
		Assert.Equal(2, m_LanguageChanges);
		Assert.Equal("Salut", gfLocalizationManager.GetText("hello"));
	}

	[Fact]
	public void GetTextOfAMissingKeyOrWithNoLanguageGivesTheKeyMarkedAndLogs()
	{
		gfLocalizationManager.Load(Config(), Texts());

		var errors = TestLog.CaptureErrors(() =>
		{
			Assert.Equal("$hello", gfLocalizationManager.GetText("hello"));
			gfLocalizationManager.SetLanguage("English");
			Assert.Equal("$missing", gfLocalizationManager.GetText("missing"));
		});

		Assert.Equal(2, errors.Length);
		Assert.Contains("missing", errors[1]);
	}

	[Fact]
	public void ClearForgetsTextsAndLanguageSoLoadCanRunAgain()
	{
		gfLocalizationManager.Load(Config(), Texts());
		gfLocalizationManager.SetLanguage("English");

		gfLocalizationManager.Clear();

		Assert.Single(TestLog.CaptureErrors(() => Assert.Equal("$hello", gfLocalizationManager.GetText("hello"))));
		Assert.Empty(TestLog.CaptureErrors(() => gfLocalizationManager.Load(Config(), Texts())));
	}
}
