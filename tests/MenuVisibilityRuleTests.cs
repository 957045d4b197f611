/*
 * Unit tests for the menu visibility state, driven by real sleeps. SetState sets a state, Update
 * advances it by elapsed wall-clock time, and GetState and GetInfo report the state, the alpha and
 * the visible flag. In the timings below, the first constructor argument acts as the wait before
 * fading and the second as the length of the fade.
 */
using GameStateManagement;

namespace Tests;

public class MenuVisibilityRuleTests
{
    [Fact]
    public void AnAutoFadingMenuFadesAfterItsDelayThenVanishesAndComesBackWhenMadeVisible()
    {
        MENUVISIBILITYSTATE state = new(50, 400) { AutoFadeOut = true };
        state.SetState(MenuVisibilityState.Visible);
        state.Update();
        Assert.Equal(MenuVisibilityState.Visible, state.GetState());
        Assert.Equal(1f, state.GetInfo().fMenuAlpha);

        // 70 ms is past the 50 ms wait, so this Update moves the menu into Fading.
        Thread.Sleep(70);
        state.Update();
        Assert.Equal(MenuVisibilityState.Fading, state.GetState());
        Thread.Sleep(50);
        float fAlpha = state.GetInfo().fMenuAlpha;
        // Partway through the 400 ms fade the alpha must lie strictly between opaque and clear,
        // while bVisible stays true.
        Assert.InRange(fAlpha, 0.01f, 0.99f);
        Assert.True(state.GetInfo().bVisible);

        // Another 400 ms outlasts the fade, so Update ends at Invisible with zero alpha.
        Thread.Sleep(400);
        state.Update();
        Assert.Equal(MenuVisibilityState.Invisible, state.GetState());
        Assert.Equal(0f, state.GetInfo().fMenuAlpha);
        Assert.False(state.GetInfo().bVisible);

        // Setting Visible restores full alpha at once, with no Update.
        state.SetState(MenuVisibilityState.Visible);
        Assert.Equal(1f, state.GetInfo().fMenuAlpha);
    }

    [Fact]
    public void AMenuThatDoesNotAutoFadeStaysVisible()
    {
        // Without AutoFadeOut, a 30 ms wait past both 10 ms timings changes nothing.
        MENUVISIBILITYSTATE state = new(10, 10);
        state.SetState(MenuVisibilityState.Visible);
        Thread.Sleep(30);
        state.Update();
        Assert.Equal(MenuVisibilityState.Visible, state.GetState());
    }
}
