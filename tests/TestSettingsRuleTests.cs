/*
 * Unit tests for the test-settings manager, which turns command-line arguments into settings or
 * queued commands, and for the executor, which prunes that queue. Reference rasterizer size,
 * storage folder and network session type land in PARAMS. Command arguments split on colons into a
 * name and up to two parameters, and the executor removes the commands it cannot run.
 */
using GameStateManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;

namespace Tests;

public class TestSettingsRuleTests
{
    [Fact]
    public void ArgumentsBecomeSettingsOrCommandsWithUpToTwoParameters()
    {
        TESTSETTINGSMANAGER tsm = new();
        // An argument with three parameters, such as Too:Many:Parameters:Here, is dropped, while
        // WaitForEligibleGamer:5000:extra, with two, is kept.
        tsm.ParseAndStoreCommandLineParams(new[] { "RefRast", "RefWidth:1280", "RefHeight:720", "FolderAbstraction:MyBuild", "NetworkSessionType:Ranked",
                                                   "ScreenSelect:Music_And_Dances", "Sleep", "WaitForEligibleGamer:5000:extra", "Too:Many:Parameters:Here" });

        TESTSETTINGSMANAGER.PARAMS p = tsm.GetTestParams();
        Assert.True(p.m_bUseRefRast);
        Assert.Equal((1280, 720), (p.m_iRefWidth, p.m_iRefHeight));
        // The storage folder is stored lower-cased.
        Assert.Equal("mybuild", p.m_szStorageAbstractionFolder);
        Assert.Equal(NetworkSessionType.Ranked, p.m_NetworkSessionType);

        Assert.Equal(new[] { "ScreenSelect:Music_And_Dances", "Sleep", "WaitForEligibleGamer:5000:extra" }, tsm.GetTestCommandList().Select(tc => tc.GetWholeCommandString()));
        // szParam holds the parts that follow the command name.
        Assert.Equal("Music_And_Dances", tsm.GetTestCommandList()[0].szParam[0]);
    }

    [Fact]
    public void WithoutArgumentsTheDefaultsStand()
    {
        TESTSETTINGSMANAGER tsm = new();
        tsm.ParseAndStoreCommandLineParams(new string[0]);

        TESTSETTINGSMANAGER.PARAMS p = tsm.GetTestParams();
        Assert.False(p.m_bUseRefRast);
        // The defaults are no reference rasterizer, 640 by 480, the default folder name and system
        // link.
        Assert.Equal((640, 480), (p.m_iRefWidth, p.m_iRefHeight));
        Assert.Equal("DefaultFolderAbstraction", p.m_szStorageAbstractionFolder);
        Assert.Equal(NetworkSessionType.SystemLink, p.m_NetworkSessionType);
        Assert.Empty(tsm.GetTestCommandList());
    }

    [Fact]
    public void TheExecutorDropsCommandsItCannotRun()
    {
        TESTSETTINGSMANAGER tsm = new();
        tsm.ParseAndStoreCommandLineParams(new[] { "Bogus:1", "Sleep", "Jump:High", "screenselect:Exit" });

        // Constructing the executor prunes the manager's list. Bogus and Jump go, and screenselect
        // survives in lower case, so names match regardless of case.
        new TestExecutorComponent(new Game(), tsm);

        Assert.Equal(new[] { "Sleep", "screenselect:Exit" }, tsm.GetTestCommandList().Select(tc => tc.GetWholeCommandString()));
    }
}
