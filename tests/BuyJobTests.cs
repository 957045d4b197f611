/*
 * Starts the game as a separate process whose profile cannot purchase. It checks that both the
 * dance menu's Purchase Full Version entry and A on the Buy screen answer with the apology, that
 * dismissing it returns to the screen it came from, and that B on the Buy screen goes on to the
 * Exit menu.
 */
namespace Tests;

public class BuyJobTests
{
    [Fact]
    public void PurchaseFullVersionAndTheBuyScreenTellTheOfflineProfileItCannotPurchase()
    {
        using GameRun game = new();
        game.WaitFor("Press Start");
        game.Type("Start", "DPadUp", "A");
        game.WaitFor("Sorry, this controller's profile");
        game.Type("A");
        game.WaitForFrame(frame => frame.Contains("Purchase Full Version") && !frame.Any(line => line.StartsWith("Sorry")), "the dance menu");

        // a trial wall (here, leaving) shows the Buy screen
        game.Type("Back");
        List<string> buy = game.WaitForFrame("Purchase The Full Version");
        // Take(4) checks the Buy screen's first four lines, in order.
        Assert.Equal(new[] { "Purchase The Full Version", "More dances!  More music!  More arenas!", "Dance to your own music, faster dancing, every freestyle move", "A: Purchase    B: Back" }, buy.Take(4));
        game.Type("A");
        game.WaitFor("Sorry, this controller's profile");
        game.Type("A");
        game.WaitForFrame(frame => frame.Contains("A: Purchase    B: Back") && !frame.Any(line => line.StartsWith("Sorry")), "the Buy screen again");
        game.Type("B");
        game.WaitForFrame(frame => frame.Contains("Exit To Dashboard") && !frame.Contains("A: Purchase    B: Back"), "the Exit menu");
    }
}
