/*
 * Each test starts a fresh App, drives it with commands and checks the screen text by index, with
 * index k following the k-th command. A later Run on the same app is a restart, so what it shows
 * proves that the setting was saved.
 */
using Xunit;
using static App;

public class SettingsTests
{
    [Fact]
    public void TheDeckButtonsSwitchTheCheckAndTheSavedMode()
    {
        using var app = new App();
        var screens = app.Run([.. ToSettings, "click AllCardsButton"]);
        Assert.Contains("OnlyDeckButton \"My deck only ✓\"", screens[2]);
        Assert.Contains("AllCardsButton \"All cards ✓\"", screens[3]);
        Assert.Contains("OnlyDeckButton \"My deck only\" [button]", screens[3]);
        // The restart opens with a tab bar, so the all-cards mode was saved.
        Assert.Contains("TabBar", app.Run()[0]);
    }

    [Fact]
    public void TheLanguageListNamesEachLanguageInItselfAndPickingOneRelabels()
    {
        using var app = new App();
        // Trace: screens[3] holds the open list, [4] the list closed by escape, [6] the relabelled
        // button after picking Japanese, and [8] the voice after tapping Water.
        var screens = app.Run([.. ToSettings, "click ChangeLanguageButton", "key escape", "click ChangeLanguageButton", "click 日本語", "key escape", "tap Water"]);
        Assert.Equal(new[] { "English", "日本語", "Français", "Deutsch", "Português", "Русский", "Español", "한국어", "简体中文", "繁體中文" },
            Part(screens[3], "Language"));
        Assert.Contains("== Settings ==", screens[4]);
        Assert.DoesNotContain("Language", screens[4].Replace("ChangeLanguageButton", ""));
        Assert.Contains("ChangeLanguageButton \"日本語\"", screens[6]);
        Assert.DoesNotContain("LanguageButton \"", screens[6].Replace("ChangeLanguageButton", ""));
        Assert.Contains("play: Sounds/Voice/jajp/water", screens[8]);
        // After a restart the voice is still Japanese.
        Assert.Contains("play: Sounds/Voice/jajp/water", app.Run("tap Water")[1]);
    }

    [Fact]
    public void TheFirstRunTakesTheSystemLanguageWhenTheAppHasIt()
    {
        using var app = new App { Language = "fr_FR.UTF-8" };
        // The system locale fr_FR.UTF-8 selects the frfr voice folder on a first run.
        Assert.Contains("play: Sounds/Voice/frfr/water (1.00s)", app.Run("tap Water")[1]);
    }

    [Fact]
    public void ThePolicyButtonOpensTheLocalizedAddress()
    {
        using var app = new App();
        Assert.Contains("open: https://example.com/policy", app.Run([.. ToSettings, "click RuleButton"])[3]);
    }

    [Fact]
    public void TheReviewPromptPlaysTheDogOpensTheStoreAndStaysHidden()
    {
        using var app = new App();
        // screens[2] shows the prompt, [3] the dog sound after the click, and [4] the store link
        // after the wait.
        var screens = app.Run([.. ToSettings, "click DogButton", "wait 1"]);
        Assert.Contains("CommentButton \"Please review us!\"", screens[2]);
        Assert.Contains("play: Dog", screens[3]);
        Assert.Contains("open: https://example.com/review/app-store", screens[4]);
        Assert.DoesNotContain("Review", screens[4]);
        // A restart still hides the prompt.
        Assert.DoesNotContain("Review", app.Run(ToSettings)[2]);
    }

    [Fact]
    public void TheBackKeyReturnsToMain()
    {
        using var app = new App();
        Assert.Contains("== Main ==", app.Run([.. ToSettings, "key escape"])[3]);
    }
}
