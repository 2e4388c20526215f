/*
 * Checks deck choice on a fresh app seeded with one own card, reading screens by index. Index 0 is
 * the screen before any command and index k follows the k-th command, so screens[3] follows
 * SelectCardButton and screens[11] follows the cancel.
 */
using Xunit;
using static App;

public class SelectCardTests
{
    [Fact]
    public void UpToEightChosenCardsMakeTheDeckThatTheBoardShowsAfterARestart()
    {
        using var app = new App();
        app.Seed(1);
        var screens = app.Run([.. ToSettings, "click SelectCardButton", "click Food", "click Deck/Apple", "click Deck/Bread",
            "click Feelings", "click Deck/Happy", "click Deck/Sad", "click My cards", "click Row/Toilet/CancelButton"]);
        Assert.Equal(new[] { "Water", "Give me", "Toilet", "I want to go" }, Part(screens[3], "Row"));
        Assert.Contains("NoticeText \"No cards used yet.\"", screens[3]);
        Assert.Contains("play: Sounds/Voice/enus/apple", screens[5]);
        Assert.Contains("CardUI \"Apple\" [button, disabled]", screens[5]);
        Assert.Contains("CardUI \"Bread\" [button]", screens[5]);
        // The four starting rows plus Apple, Bread, Happy and Sad make eight. After that, Own 0
        // shows as disabled until Toilet is cancelled.
        Assert.Equal(8, Part(screens[9], "Row").Length);
        Assert.Contains("CardUI \"Own 0\" [button, disabled]", screens[10]);
        Assert.Contains("CardUI \"Own 0\" [button]", screens[11]);
        Assert.Equal(new[] { "Water", "Give me", "I want to go", "Apple", "Bread", "Happy", "Sad" }, Part(screens[11], "Row"));

        // A Run with no commands restarts the app, and its first screen shows the saved deck.
        Assert.Equal(new[] { "Water", "Give me", "I want to go", "Apple", "Bread", "Happy", "Sad" }, Part(app.Run()[0], "Deck"));
        var again = app.Run([.. ToSettings, "click SelectCardButton", "click Needs"]);
        Assert.Contains("Background \"My cards\" [button, disabled]", again[3]);
        Assert.Contains("CardUI \"Water\" [button, disabled]", again[4]);
        Assert.Contains("CardUI \"Toilet\" [button]", again[4]);
    }
}
