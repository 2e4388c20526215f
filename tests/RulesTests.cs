/*
 * Tests one in-process app shared by the whole class; the fixture seeds it and exports its data
 * and cache folders as environment variables before any test runs. Tests call static instances
 * directly or send Host commands and read the screen text back, so a test that changes shared
 * state, such as the store's paid answer, must put it back.
 */
using System;
using System.Linq;
using Common;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>The app in this process, on an earlier run's data with three own cards.</summary>
public sealed class InProcess : IDisposable
{
    public readonly App App = new App();

    public InProcess()
    {
        App.Seed(3);
        Environment.SetEnvironmentVariable("APP_DATA_PATH", App.Data);
        Environment.SetEnvironmentVariable("APP_CACHE_PATH", App.Cache);
    }

    public void Dispose() => App.Dispose();
}

public class RulesTests : IClassFixture<InProcess>
{
    /// <summary>
    /// The fixture is not kept; taking it is what ties its setup to this class.
    /// </summary>
    public RulesTests(InProcess app) { }

    [Fact]
    public void TheHistoryKeepsTheNewestTwentyCardsWithoutRepeats()
    {
        var store = PlayerDataStore.Instance;
        var cards = Enumerable.Range(0, 22).Select(i => new Card("h" + i, "water", "water", "", "need")).ToList();
        cards.ForEach(store.AddHistory);
        // Trace: the 22 adds keep only h21 down to h2, dropping h0 and h1. Re-adding h5 moves it
        // to the front instead of adding a copy, so the count stays 20.
        store.AddHistory(new Card("h5", "water", "water", "", "need"));
        Assert.Equal(20, store.HistoryCards.Count);
        Assert.Equal(new[] { "h5", "h21", "h20" }, store.HistoryCards.Take(3).Select(c => c.Key));
        Assert.Single(store.HistoryCards, c => c.Key == "h5");
        Assert.DoesNotContain(store.HistoryCards, c => c.Key == "h1");
    }

    [Fact]
    public void AKeyMissingFromTheDataShowsAsTheKeyAndAnEmptyTextFallsBackToEnglish()
    {
        var localize = LocalizeManager.Instance;
        Assert.Equal("noSuchKey", localize.Localize("noSuchKey"));
        Assert.Equal("Water", localize.LocalizeWithLanguage("water", SystemLanguage.Japanese));
        Assert.Equal("日本語", localize.LocalizeWithLanguage("localize", SystemLanguage.Japanese));
    }

    [Fact]
    public void APaidAnswerFromTheStoreUnlocksTheFourthCard()
    {
        Host.Start();
        foreach (var command in App.ToSettings.Concat(new[] { "click EditCardButton", "click Create", "click Yes" })) Host.Do(command);
        // Reset in finally so that later tests in this shared process get the unpaid answer even
        // if an assert fails.
        UnityPurchasing.AnswerPaid(true);
        try
        {
            // The right-hand answer button is looked up on the screen as it stands now.
            Host.Do("click " + App.AnswerButton(Host.Screen(), right: true));
            Assert.True(PlayerDataStore.Instance.IsUnlock);
            Host.Do("click Create");
            Assert.Contains("== CreateCard ==", Host.Screen());
        }
        finally
        {
            UnityPurchasing.AnswerPaid(false);
        }
    }

    [Fact]
    public void ClearingTheChosenCardsAndTheTabsRemovesEveryOneShown()
    {
        Host.Start();
        foreach (var command in App.ToSettings.Append("click SelectCardButton")) Host.Do(command);
        Assert.Equal(4, App.Part(Host.Screen(), "Row").Length);
        // The screen shows the cleared lists with no Host command in between.
        SelectCard.BigCardModel.Cards.Clear();
        SelectCard.CategoryModel.Categories.Clear();
        Assert.Empty(App.Part(Host.Screen(), "Row"));
        Assert.Empty(App.Part(Host.Screen(), "TabScrollView"));
    }

    [Fact]
    public void AnEffectWithNoClipIsSkipped()
    {
        Host.Start();
        // There is no assertion: the test passes if neither call throws for an effect that has no
        // clip.
        SoundManager.Instance.PlaySe("Bark");
        SoundManager.Instance.StopSe("Bark");
    }
}
