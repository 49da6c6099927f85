/*
 * Checks the localization lookup and its saved choice, the CSV table parser, the analytics session
 * across scene loads and pauses, and the frame counter, all on the engine host.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LocalizationTests : EngineTest
{
	[Fact]
	public void TextFollowsTheChosenLanguageAndTheChoiceIsKept()
	{
		Assert.Equal("Level Complete!", Localization.Translate("Level Complete!"));
		LocalizationManager.Instance().ChangeLanguage("french");
		// Ids are matched without regard to case, so the lowercase id finds the French text.
		Assert.Equal("Niveau terminé !", Localization.Translate("level complete!"));
		Assert.Equal(1, PreviewLabs.PlayerPrefs.GetInt(LocalizationManager._languageKey));
		// Flush writes the choice to storage before the restart reads it back.
		PreviewLabs.PlayerPrefs.Flush();

		Host.Restart();
		Assert.Equal("french", LocalizationManager.Instance().GetCurrentLanguage());
	}

	[Fact]
	public void UnknownIdsComeBackAndUnsupportedLanguagesAreRefused()
	{
		Assert.Equal("No Such Text", Localization.Translate("No Such Text"));
		LocalizationManager.Instance().ChangeLanguage("klingon");
		Assert.Equal("english", LocalizationManager.Instance().GetCurrentLanguage());
	}

	[Fact]
	public void TheTableIsParsedFromCsvByItsRules()
	{
		CSVData data = CSVParser.ParseString("id;english;french\nHello;Hello;Bonjour\n\nBYE;Bye;Salut");
		Assert.Equal(new[] { "id", "english", "french" }, data.fieldnames);
		// Ids are lowercased as keys, blank lines are skipped, and the third column holds the
		// French text.
		Assert.Equal("Bonjour", data.content[2]["hello"]);
		Assert.Equal("Salut", data.content[2]["bye"]);
		Assert.Null(CSVParser.ParseString(""));
		// Empty text, or a row with fewer fields than the header, gives null.
		Assert.Null(CSVParser.ParseString("id;english;french\nHello;Hello"));
	}
}

public class AnalyticsTests : EngineTest
{
	[Fact]
	public void OneSessionSurvivesSceneLoadsAndFollowsPauses()
	{
		// Scene 1 brings a second analytics object; only one survives, and the session starts
		// once.
		Host.AddScene(1, "Next", () => new GameObject("Flurry").AddComponent<FlurryConnect>());
		new GameObject("Flurry").AddComponent<FlurryConnect>();
		Host.Step();
		Application.LoadLevel(1);
		Host.Step(2);
		Assert.Single(Host.Log, l => l.Contains("onStartSession"));
		Assert.Single(GameObject.FindObjectsOfType(typeof(FlurryConnect)));

		// Pausing ends the session, and resuming starts a second one.
		Host.Pause(true);
		Assert.Contains(Host.Log, l => l.Contains("onEndSession"));
		Host.Pause(false);
		Assert.Equal(2, Host.Log.Count(l => l.Contains("onStartSession")));
	}
}

public class FrameCounterTests : EngineTest
{
	[Fact]
	public void ShowsTheLastFramesRate()
	{
		new GameObject("Counter").AddComponent<FrameCounter>();
		Host.Step(2);
		Assert.Contains("50", Host.Labels);
	}
}
