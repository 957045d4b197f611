/*
 * Unit tests for input and the screen stack. InputStateRuleTests build an input snapshot from one
 * pad's previous and current buttons, then check which menu actions see a new press, for which
 * player, and how ignored buttons stay masked until re-enabled. ScreenManagerRuleTests push
 * counting probe screens onto a manager, run Update and Draw, and check which screen took input,
 * what focus and cover flags the others got, and which ones were drawn.
 */
using GameStateManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Tests;

public class InputStateRuleTests
{
    /// <summary>
    /// Only the given player's pad gets states, with before as last frame and now as this frame. A
    /// button counts as a new press only when it is in now and not in before.
    /// </summary>
    static InputState Pressed(PlayerIndex player, Buttons now, Buttons before = 0)
    {
        InputState input = new();
        input.LastGamePadStates[(int)player] = new GamePadState(before);
        input.CurrentGamePadStates[(int)player] = new GamePadState(now);
        return input;
    }

    [Fact]
    public void ANewPressIsDownNowAndWasUpAndCountsForTheControllingPlayerOrAnyone()
    {
        PlayerIndex who;
        // With no controlling player, any pad counts and the out value names the pad that pressed.
        // With a controlling player, only that pad counts.
        Assert.True(Pressed(PlayerIndex.Three, Buttons.A).IsNewButtonPress(Buttons.A, null, out who));
        Assert.Equal(PlayerIndex.Three, who);
        Assert.True(Pressed(PlayerIndex.Three, Buttons.A).IsNewButtonPress(Buttons.A, PlayerIndex.Three, out who));
        Assert.False(Pressed(PlayerIndex.Three, Buttons.A).IsNewButtonPress(Buttons.A, PlayerIndex.One, out who));
        // A button held in both frames is not a new press.
        Assert.False(Pressed(PlayerIndex.One, Buttons.A, Buttons.A).IsNewButtonPress(Buttons.A, null, out who));
        Assert.False(Pressed(PlayerIndex.One, Buttons.B).IsNewButtonPress(Buttons.A, null, out who));
    }

    [Fact]
    public void TheMenuActionsTakeTheirButtonsAndTheLeftStick()
    {
        PlayerIndex who;
        // Start and A both select, Back cancels, and the directions take either the D-pad or the
        // left stick.
        Assert.True(Pressed(PlayerIndex.One, Buttons.Start).IsMenuSelect(null, out who));
        Assert.True(Pressed(PlayerIndex.One, Buttons.A).IsMenuSelect(null, out who));
        Assert.True(Pressed(PlayerIndex.Two, Buttons.Back).IsMenuCancel(null, out who));
        Assert.Equal(PlayerIndex.Two, who);
        Assert.True(Pressed(PlayerIndex.One, Buttons.LeftThumbstickUp).IsMenuUp(null));
        Assert.True(Pressed(PlayerIndex.One, Buttons.DPadDown).IsMenuDown(PlayerIndex.One));
        Assert.True(Pressed(PlayerIndex.One, Buttons.LeftThumbstickLeft).IsMenuLeft(null, out who));
        Assert.True(Pressed(PlayerIndex.One, Buttons.DPadRight).IsMenuRight(null, out who));
        // The right stick's down counts as the big step down. Shoulders and triggers count only
        // for their own side.
        Assert.True(Pressed(PlayerIndex.One, Buttons.RightThumbstickDown).IsMenuDownBig(null));
        Assert.True(Pressed(PlayerIndex.One, Buttons.LeftTrigger).IsMenuLeftTrigger(null));
        Assert.True(Pressed(PlayerIndex.One, Buttons.RightShoulder).IsMenuRightShoulder(null));
        Assert.False(Pressed(PlayerIndex.One, Buttons.RightShoulder).IsMenuLeftShoulder(null));
    }

    [Fact]
    public void AnIgnoredButtonDoesNotCountUntilTheButtonsAreEnabled()
    {
        // Both buttons are held down, yet no action sees them until EnableButtons lifts the mask.
        InputState input = Pressed(PlayerIndex.One, Buttons.RightTrigger | Buttons.DPadUp);
        input.IgnoreButton(Buttons.RightTrigger);
        input.IgnoreButton(Buttons.DPadUp);

        Assert.False(input.IsMenuRightTrigger(null));
        Assert.False(input.IsMenuUp(null));
        input.EnableButtons();
        Assert.True(input.IsMenuRightTrigger(null));
        Assert.True(input.IsMenuUp(null));
    }
}

public class ScreenManagerRuleTests
{
    /// <summary>
    /// Counts HandleInput and Draw calls and records the last focus and cover flags. It keeps the
    /// base Update, whose transition sets ScreenState.
    /// </summary>
    sealed class ProbeScreen : GameScreen
    {
        public int Inputs, Draws;
        public bool OtherScreenHadFocus, Covered;

        public ProbeScreen(bool bPopup) { IsPopup = bPopup; }

        public override void HandleInput(InputState input) => Inputs++;
        public override void Draw(GameTime gameTime) => Draws++;
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            OtherScreenHadFocus = otherScreenHasFocus;
            Covered = coveredByOtherScreen;
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }
    }

    static readonly GameTime s_Frame = new(TimeSpan.Zero, TimeSpan.Zero, TimeSpan.Zero, TimeSpan.FromMilliseconds(16), false);

    [Fact]
    public void OnlyTheTopScreenGetsInputAndOnlyScreensThatAreNotPopupsCoverThoseBelow()
    {
        ScreenManager manager = new(new Game());
        ProbeScreen bottom = new(false), popup = new(true);
        // AddScreen records the controlling player and the manager on the screen.
        manager.AddScreen(bottom, null);
        manager.AddScreen(popup, PlayerIndex.Two);
        Assert.Equal(PlayerIndex.Two, popup.ControllingPlayer);
        Assert.Same(manager, popup.ScreenManager);

        manager.Update(s_Frame);
        manager.Draw(s_Frame);
        // Input goes only to the top screen, the popup. The bottom screen is told that another
        // screen has focus but is not covered, because popups don't cover. Both screens are drawn.
        Assert.Equal((1, 0), (popup.Inputs, bottom.Inputs));
        Assert.True(bottom.OtherScreenHadFocus);
        Assert.False(bottom.Covered);
        Assert.Equal((1, 1), (popup.Draws, bottom.Draws));

        ProbeScreen top = new(false);
        manager.AddScreen(top, null);
        manager.Update(s_Frame);
        manager.Draw(s_Frame);
        // With a non-popup on top, only that screen takes input and the popup is marked covered.
        // The bottom screen is Hidden, and neither lower screen is drawn again, so both draw
        // counts stay at 1.
        Assert.Equal((1, 1, 0), (top.Inputs, popup.Inputs, bottom.Inputs));
        Assert.True(popup.Covered);
        Assert.Equal(ScreenState.Hidden, bottom.ScreenState);
        Assert.Equal((1, 1), (bottom.Draws, popup.Draws));

        // Removing the top screen keeps the other two in their order. The popup takes input again,
        // and the bottom screen is no longer covered.
        manager.RemoveScreen(top);
        Assert.Equal(new GameScreen[] { bottom, popup }, manager.GetScreens());
        manager.Update(s_Frame);
        Assert.Equal(2, popup.Inputs);
        Assert.False(bottom.Covered);
    }
}
