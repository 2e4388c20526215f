/*
 * Checks the main board: the tabs shown after All cards is chosen in Settings, tapping cards into
 * the tray and history, and playing, reordering and clearing the tray. It also checks the held
 * settings button, the deck board and the credits. Each test starts with a fresh data folder. A
 * second Run on the same App is a restart that reads what the first one saved.
 */
using Xunit;
using static App;

public class MainBoardTests
{
    /// <summary>
    /// These are four commands, so the first tabbed screen is screens[4], which opens on History.
    /// </summary>
    private static readonly string[] AllCategories = [.. ToSettings, "click AllCardsButton", "click BackButton"];

    [Fact]
    public void TabsShowTheirCardsAndTheEmptyNotices()
    {
        using var app = new App();
        var screens = app.Run([.. AllCategories, "click Food", "click My cards", "click Needs"]);
        Assert.Equal(new[] { "History", "My cards", "Needs", "Food", "Feelings" }, Part(screens[4], "TabBar"));
        Assert.Contains("NoticeText \"No cards used yet.\"", screens[4]);
        Assert.Equal(new[] { "Apple", "Bread" }, Part(screens[5], "Deck"));
        Assert.DoesNotContain("NoticeText", screens[5]);
        Assert.Contains("NoticeText \"Make your own cards in Settings > Edit cards.\"", screens[6]);
        Assert.Equal(new[] { "Water", "Give me", "Toilet", "I want to go" }, Part(screens[7], "Deck"));
        Assert.Equal(new[] { "Water", "Give me", "Toilet", "I want to go" }, Part(app.Run()[0], "Deck"));
    }

    /// <summary>
    /// The fourth tap still speaks, but the tray stays at three. The restart's History lists the
    /// three tray cards newest first, without the fourth.
    /// </summary>
    [Fact]
    public void ATappedCardSpeaksAndJoinsTheTrayOfThreeAndTheHistory()
    {
        using var app = new App();
        var screens = app.Run("tap Water", "tap Toilet", "tap Give me", "tap I want to go");
        Assert.Contains("play: Sounds/Voice/enus/water", screens[1]);
        Assert.Equal(new[] { "Water" }, Part(screens[1], "BigCards"));
        Assert.Contains("play: Sounds/Voice/enus/wantToGo", screens[4]);
        Assert.Equal(new[] { "Water", "Toilet", "Give me" }, Part(screens[4], "BigCards"));
        Assert.Equal(new[] { "Give me", "Toilet", "Water" }, Part(app.Run(AllCategories)[^1], "Deck"));
    }

    /// <summary>
    /// After Play at command 4, one card speaks each second: Water at once, Toilet after one wait,
    /// and nothing after the next.
    /// </summary>
    [Fact]
    public void PlaySpeaksTheTrayInOrderShakingEachCard()
    {
        using var app = new App();
        var screens = app.Run("tap Water", "tap Toilet", "wait 1", "click Play", "wait 1", "wait 1");
        Assert.Contains("play: Sounds/Voice/enus/water", screens[4]);
        Assert.Contains("CardUI \"Water\" [button] (shaking)", screens[4]);
        Assert.Contains("play: Sounds/Voice/enus/toilet", screens[5]);
        Assert.Contains("CardUI \"Toilet\" [button] (shaking)", screens[5]);
        Assert.DoesNotContain("play: Sounds", screens[6]);
        Assert.DoesNotContain("(shaking)", screens[6]);
    }

    /// <summary>
    /// Dragging Water 80 along x moves it behind Toilet. Dragging Toilet by -200 on y takes it out
    /// with the Remove sound.
    /// </summary>
    [Fact]
    public void DraggingReordersTheTrayAndDraggingOutRemoves()
    {
        using var app = new App();
        var screens = app.Run("tap Water", "tap Toilet", "tap Give me", "drag BigCards/Water 80 0", "drag BigCards/Toilet 0 -200");
        Assert.Equal(new[] { "Toilet", "Water", "Give me" }, Part(screens[4], "BigCards"));
        Assert.Contains("play: Remove", screens[5]);
        Assert.Equal(new[] { "Water", "Give me" }, Part(screens[5], "BigCards"));
    }

    [Fact]
    public void ClearEmptiesTheTray()
    {
        using var app = new App();
        var screens = app.Run("tap Water", "tap Toilet", "click Clear");
        Assert.Empty(Part(screens[3], "BigCards"));
        Assert.Contains("PlayButton \"Play\" [button, disabled]", screens[3]);
        Assert.Contains("ClearButton \"Clear\" [button, disabled]", screens[3]);
    }

    /// <summary>
    /// Letting go after 1.5 seconds hides the gauge and resets the hold. The next hold is still on
    /// Main after two seconds and opens Settings only at three. Back from Settings shows no gauge,
    /// and a new hold shows it again.
    /// </summary>
    [Fact]
    public void HoldingTheSettingsButtonFillsTheGaugeAndOpensSettingsAfterThreeSeconds()
    {
        using var app = new App();
        var screens = app.Run("press SettingsButton", "wait 1.5", "release SettingsButton", "press SettingsButton", "wait 2", "wait 1",
            "click BackButton", "press SettingsButton", "wait 1");
        Assert.Contains("Gauge [fill", screens[2]);
        Assert.Contains("== Main ==", screens[3]);
        Assert.DoesNotContain("Gauge", screens[3]);
        Assert.Contains("== Main ==", screens[5]);
        Assert.Contains("== Settings ==", screens[6]);
        Assert.DoesNotContain("Gauge", screens[7]);
        Assert.Contains("Gauge [fill", screens[9]);
    }

    /// <summary>
    /// Removing all four default cards in Select cards and going back twice empties the deck and
    /// shows the notice.
    /// </summary>
    [Fact]
    public void TheDeckBoardShowsTheSavedDeckWithoutTabsOrAHintWhenEmpty()
    {
        using var app = new App();
        var first = app.Run()[0];
        Assert.Equal(new[] { "Water", "Give me", "Toilet", "I want to go" }, Part(first, "Deck"));
        Assert.DoesNotContain("TabBar", first);
        var screens = app.Run([.. ToSettings, "click SelectCardButton", "click Row/Water/CancelButton", "click Row/Give me/CancelButton",
            "click Row/Toilet/CancelButton", "click Row/I want to go/CancelButton", "click BackButton", "click BackButton"]);
        Assert.Contains("NoticeText \"Choose your deck in Settings > Select cards.\"", screens[^1]);
        Assert.Empty(Part(screens[^1], "Deck"));
    }

    /// <summary>
    /// The three credits cards fill the tray without the settings button or a voice, and a restart
    /// shows the deck again.
    /// </summary>
    [Fact]
    public void CreditsShowTheCreditsCardsAndOkReturnsToSettings()
    {
        using var app = new App();
        var screens = app.Run([.. ToSettings, "click CreditsButton", "click OkButton"]);
        Assert.Equal(new[] { "Made by our team", "Pictures and voices", "Thank you!" }, Part(screens[3], "BigCards"));
        Assert.DoesNotContain("SettingsButton", screens[3]);
        Assert.DoesNotContain("play: Sounds", screens[3]);
        Assert.Contains("== Settings ==", screens[4]);
        Assert.Contains("Deck", app.Run()[0]);
    }
}
