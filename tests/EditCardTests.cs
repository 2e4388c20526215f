/*
 * Checks the Edit cards screen under Settings against data seeded as if by an earlier run. It
 * covers the listing of own cards, deleting with a confirmation, the purchase asked for at the
 * fourth card, and the limit of a hundred. Most tests run a whole command list and read screens[i]
 * after the i-th command. The purchase test keeps one process running so it can read each answer
 * as it comes.
 */
using System.IO;
using System.Linq;
using Xunit;
using static App;

public class EditCardTests
{
    private static readonly string[] ToEditCard = [.. ToSettings, "click EditCardButton"];

    /// <summary>
    /// Seed writes 16000 * 4 bytes of voice. Read as four-byte samples at 16000 a second, that is
    /// one second, hence "(1.00s)".
    /// </summary>
    [Fact]
    public void OwnCardsAreListedBehindTheCreateTileAndSpeakTheirVoice()
    {
        using var app = new App();
        app.Seed(2);
        var screens = app.Run([.. ToEditCard, "click Own 1"]);
        Assert.Equal(new[] { "Create", "Own 0", "Own 1" }, Part(screens[3], "Cards"));
        Assert.Contains("play: own1 (1.00s)", screens[4]);
    }

    /// <summary>
    /// The seed also puts own0 and own1 in the deck and history. The restart at the end shows the
    /// deck without Own 0, so the delete reached the saved file.
    /// </summary>
    [Fact]
    public void DeletingAsksFirstThenTakesTheCardOutOfEveryListAndItsFiles()
    {
        using var app = new App();
        app.Seed(2, inDeckAndHistory: true);
        var screens = app.Run([.. ToEditCard, "click Own 0/CancelButton", "click Close", "click Own 0/CancelButton", "key escape",
            "click Own 0/CancelButton", "click Delete"]);
        Assert.Equal(new[] { "Delete this card?", "Own 0", "Delete", "Close" }, Part(screens[4], "DeleteConfirmation"));
        Assert.DoesNotContain("DeleteConfirmation", screens[5]);
        Assert.Equal(new[] { "Create", "Own 0", "Own 1" }, Part(screens[5], "Cards"));
        Assert.Contains("== EditCard ==", screens[7]);
        Assert.DoesNotContain("DeleteConfirmation", screens[7]);
        Assert.Equal(new[] { "Create", "Own 1" }, Part(screens[9], "Cards"));
        Assert.False(File.Exists(Path.Combine(app.Data, "own0.png")) || File.Exists(Path.Combine(app.Data, "own0.mp3")));
        Assert.True(File.Exists(Path.Combine(app.Data, "own1.png")));
        Assert.DoesNotContain("own0", File.ReadAllText(Path.Combine(app.Data, "PlayerData.json")));
        Assert.Equal(new[] { "Own 1", "Water", "Give me", "Toilet", "I want to go" }, Part(app.Run()[0], "Deck"));
    }

    /// <summary>
    /// With three own cards, Create asks to buy first. Only the right answer to the gate's question
    /// reaches the store, which answers unpaid, so the next Create asks again. Escape closes the
    /// gate but stays on EditCard, while with the dialog open it returns to Settings.
    /// </summary>
    [Fact]
    public void TheFourthCardNeedsThePurchaseBehindTheGateAndTheStoreAnswersUnpaid()
    {
        using var app = new App();
        app.Seed(3);
        using var running = app.Start();
        foreach (var command in ToEditCard) running.Do(command);
        Assert.Contains("Button1 \"Yes\"", running.Do("click Create"));
        Assert.DoesNotContain("Dialog", running.Do("click No"));
        running.Do("click Create");
        Assert.Contains("QuestionText", running.Do("click Yes"));
        var closed = running.Do("key escape");
        Assert.Contains("== EditCard ==", closed);
        Assert.DoesNotContain("QuestionText", closed);
        running.Do("click Create");
        running.Do("click Yes");
        Assert.DoesNotContain("QuestionText", running.Do("click CalculatorLock/CancelButton"));
        running.Do("click Create");
        var wrong = running.Do("click " + AnswerButton(running.Do("click Yes"), right: false));
        Assert.DoesNotContain("QuestionText", wrong);
        Assert.DoesNotContain("store:", wrong);
        running.Do("click Create");
        Assert.Contains("store: unlock unpaid", running.Do("click " + AnswerButton(running.Do("click Yes"), right: true)));
        Assert.Contains("Button1 \"Yes\"", running.Do("click Create"));
        var left = running.Do("key escape");
        Assert.Contains("== Settings ==", left);
        Assert.DoesNotContain("Button1", left);
        running.Do("click EditCardButton");
        Assert.Contains("== Settings ==", running.Do("key escape"));
    }

    [Fact]
    public void AtAHundredCardsTheTileIsDisabledWithItsNotice()
    {
        using var app = new App();
        app.Seed(100);
        var screen = app.Run(ToEditCard)[3];
        Assert.Contains("CardUI \"Create\" [button, disabled]", screen);
        Assert.Contains("Text \"You can make up to 100 cards.\"", screen);
    }
}
