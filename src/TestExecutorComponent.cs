using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using System.Threading;

namespace GameStateManagement
{
    /// <summary>
    /// Runs the parsed test commands in list order. Each Update calls the current command's
    /// handler, and the handler stays current until it advances m_iCurrentCommand.
    /// </summary>
    public class TestExecutorComponent : GameComponent
    {
        List<TESTCOMMAND> m_TestCommandList;
        bool m_bInitialized;
        int m_iCurrentCommand;
        bool m_bCurrentlyInCommand;
        int m_DurationToSleep;
        Timer m_Timer;
        int m_TimeoutValue;
        bool m_bWaitingForMenuSelect;
        string m_szMenuItemToSelect;

        public delegate void ProcessTestCommand();
        List<TestFunctionPair> m_TestFunctionPairList;

        /// <summary>
        /// Update and the screen-facing methods share this lock; handlers run inside Update's lock
        /// and do not lock again.
        /// </summary>
        protected object m_Lock;

        public TestExecutorComponent(Game game, TESTSETTINGSMANAGER TestSettingsManager)
            : base(game)
        {
            m_Lock = new object();

            lock (m_Lock)
            {
                m_TestFunctionPairList = new List<TestFunctionPair>();
                // A command is executable only if its name is registered here; unregistered names
                // are pruned from the list below.
                m_TestFunctionPairList.Add(new TestFunctionPair("Sleep", new ProcessTestCommand(this.ProcessSleep)));
                m_TestFunctionPairList.Add(new TestFunctionPair("WaitForEligibleGamer", new ProcessTestCommand(this.ProcessWaitForEligibleGamer)));
                m_TestFunctionPairList.Add(new TestFunctionPair("ScreenSelect", new ProcessTestCommand(this.ProcessScreenSelect)));

                // Keeps the manager's own list, not a copy, so pruning also removes commands from
                // the manager.
                m_TestCommandList = TestSettingsManager.GetTestCommandList();

                RemoveNonExecutableTestCommands();

                m_bInitialized = false;
                m_Timer = null;
                m_TimeoutValue = 0;

                m_bWaitingForMenuSelect = false;
                m_szMenuItemToSelect = "";
            }
        }

        /// <summary>
        /// Purpose is to remove any test commands that are not in the m_TestFunctionPairList list so that
        /// the m_iCurrentCommand does not ever get ahead of the m_TestCommandList list, which seemingly
        /// never happens but afaik there's nothing to stop it either.
        /// </summary>
        private void RemoveNonExecutableTestCommands()
        {
            // Each removal restarts the scan, because changing a List during foreach throws
            // InvalidOperationException.
            bool bRepeat = false;
            do
            {
                bRepeat = false;
                // loop through TestCommandList to see if each command is valid
                foreach (TESTCOMMAND TestCommand in m_TestCommandList)
                {
                    if (!IsExecutableTestCommand(TestCommand))
                    {
                        // remove the non-executable test command
                        m_TestCommandList.Remove(TestCommand);
                        bRepeat = true;
                        break;  // break, since we've modified the list, which invalidates it and forces a re-loop
                    }
                }

            } while (bRepeat);  // keep doing it until no commands are removed
        }

        /// <summary>
        /// Returns true if there is a TestFunctinoPair in the m_TestFunctionPairList list where the
        /// passed in TEST_COMMAND matches the m_szCommandString field of the TestFunctionPair
        /// </summary>
        private bool IsExecutableTestCommand(TESTCOMMAND TestCommand)
        {
            foreach (TestFunctionPair testfunctionpair in m_TestFunctionPairList)
            {
                if (HELPER.StringsAreIdenticalI(testfunctionpair.m_szCommandString, TestCommand.szCommand))
                {
                    return true;
                }
            }

            return false;   // if we made it this far, then we found no TestFunctionPair that matches the TESTCOMMAND
        }

        public void Start()
        {
            lock (m_Lock)
            {
                m_Timer = new Timer();
                // Restarts at the first command with no command in progress.
                m_iCurrentCommand = 0;
                m_bCurrentlyInCommand = false;
                m_bInitialized = true;
            }
        }

        public override void Initialize()
        {
            base.Initialize();
            Start();
        }

        public override void Update(GameTime gameTime)
        {
            lock (m_Lock)
            {
                // After the last command Update returns here, so base.Update is no longer called.
                if (m_iCurrentCommand >= m_TestCommandList.Count())
                {
                    return; // all done testing, so just be done
                }

                // Pruning ensures a handler matches every remaining command; a command with none
                // would never advance.
                for (int i = 0; i < m_TestFunctionPairList.Count; i++)
                {
                    if (HELPER.StringsAreIdenticalI(m_TestFunctionPairList[i].m_szCommandString,
                                                    m_TestCommandList[m_iCurrentCommand].szCommand))
                    {
                        m_TestFunctionPairList[i].m_ptcFunction();
                        break;
                    }
                }

                base.Update(gameTime);
            }
        }
                        

        /// <summary>
        /// Screen code polls this. It returns true with the item name only while a ScreenSelect is
        /// pending and GLOBALS.StorageDevice is set; otherwise the name is "".
        /// </summary>
        public bool ScreenNeedsToMakeSelection(out string szMenuItemToSelect)
        {
            lock(m_Lock)
            {
                szMenuItemToSelect = "";
                if (m_bWaitingForMenuSelect)
                {
                    // check to see if we are still trying to login.  If we are still trying, return false
                    if (GLOBALS.StorageDevice == null)
                    {
                        return false;
                    }

                    szMenuItemToSelect = m_szMenuItemToSelect;
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Called by the screen after selecting; the next Update then finishes the ScreenSelect
        /// command.
        /// </summary>
        public void ScreenIsDoneMakingSelection()
        {
            lock(m_Lock)
            {
                m_bWaitingForMenuSelect = false;
            }
        }

        /// <summary>
        /// First call arms the selection; later calls poll until the screen clears the flag or
        /// 1000000 ms (about 16.7 minutes) pass.
        /// </summary>
        private void ProcessScreenSelect()
        {
            if (!m_bCurrentlyInCommand)
            {
                m_Timer = new Timer();
                m_TimeoutValue = 1000000;
                // ScreenSelect must carry a parameter, because szParam[0] is dereferenced here.
                m_szMenuItemToSelect = m_TestCommandList[m_iCurrentCommand].szParam[0];
                m_szMenuItemToSelect = m_szMenuItemToSelect.Replace('_', ' ');  // convert underscores to spaces so screen code doesn't receive underscores, since it must have spaces that are in a format it knows about
                m_bWaitingForMenuSelect = true;
                m_bCurrentlyInCommand = true;
            }
            else
            {
                int iDurationInMS = m_Timer.GetElapsedMS();

                if (!m_bWaitingForMenuSelect || iDurationInMS > m_TimeoutValue)
                {   // done waiting
                    m_TimeoutValue = 0;
                    m_Timer = null;
                    m_bCurrentlyInCommand = false;
                    m_bWaitingForMenuSelect = false;
                    m_szMenuItemToSelect = "";
                    m_iCurrentCommand++;
                }
            }
        }

        /// <summary>
        /// Sleeps for szParam[0] milliseconds. The test is strictly greater, so "Sleep:500" ends on
        /// the first Update after more than 500 ms.
        /// </summary>
        private void ProcessSleep()
        {
            if (!m_bCurrentlyInCommand)
            {
                m_Timer = new Timer();
                HELPER.TryParse(m_TestCommandList[m_iCurrentCommand].szParam[0], out m_DurationToSleep);
                m_bCurrentlyInCommand = true;
            }
            else
            {
                int iDurationInMS = m_Timer.GetElapsedMS();

                if ( iDurationInMS> m_DurationToSleep)
                {   // done sleeping
                    m_Timer = null;
                    m_bCurrentlyInCommand = false;
                    m_iCurrentCommand++;
                }
            }
        }
        
        /// <summary>
        /// Waits until HELPER finds an eligible signed-in gamer or the timeout passes; a missing or
        /// unparseable parameter gives 10000 ms.
        /// </summary>
        private void ProcessWaitForEligibleGamer()
        {
            if (!m_bCurrentlyInCommand)
            {
                m_Timer = new Timer();

                if (!HELPER.TryParse(m_TestCommandList[m_iCurrentCommand].szParam[0], out m_TimeoutValue))
                {
                    m_TimeoutValue = 10000;
                }

                m_bCurrentlyInCommand = true;
            }
            else
            {
                int iDurationInMS = m_Timer.GetElapsedMS();

                SignedInGamer eligiblesignedingamer = HELPER.FindEligibleSignedInGamer();

                if (eligiblesignedingamer != null || iDurationInMS > m_TimeoutValue)
                {
                    // done waiting
                    m_TimeoutValue = 0;
                    m_Timer = null;
                    m_bCurrentlyInCommand = false;
                    m_iCurrentCommand++;
                }
            }
        }

        private class TestFunctionPair
        {
            public string m_szCommandString;
            public ProcessTestCommand m_ptcFunction;
            public TestFunctionPair(string p_szCommandString, ProcessTestCommand p_ptcFunction)
            {
                m_szCommandString = p_szCommandString;
                m_ptcFunction = p_ptcFunction;
            }
        }
    }
}
