using System;
using System.Linq;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;
using System.Collections.Generic;
using System.Diagnostics;

namespace GameStateManagement
{
#region TESTCOMMAND Class

/// <summary>
/// One queued test step: a command name plus up to g_iMaxCommandParams parameters, taken from an
/// argument such as "Sleep:500".
/// </summary>
public class TESTCOMMAND
{
    public string szCommand;
    /// <summary>
    /// Each constructor sizes szParam from this value, and loops index szParam up to it, so it must
    /// not grow once any TESTCOMMAND exists.
    /// </summary>
    public static int g_iMaxCommandParams = 2;
    public string[] szParam;

    //  Constructor
    public TESTCOMMAND()
    {
        szParam = new string[g_iMaxCommandParams];
    }

    /// <summary>
    /// Rebuilds "command:param:param". It stops at the first null or empty parameter, so { "500",
    /// null } on "Sleep" gives "Sleep:500".
    /// </summary>
    public string GetWholeCommandString()
    {
        string szCombinedCommand = szCommand;

        for( int i=0; i<TESTCOMMAND.g_iMaxCommandParams; i++)
        {
            if(szParam[i] != "" && szParam[i] != null)
            {
                szCombinedCommand = szCombinedCommand + ":" + szParam[i];
            }
            else
            {
                break;
            }
        }
        
        return szCombinedCommand;
    }
}
#endregion

#region TESTSETTINGSMANAGER Class

public class TESTSETTINGSMANAGER
{
    #region Static Variables

    // Command Line arguments
    const string g_szStorageAbstractionFolderParam = "FolderAbstraction";
    const string g_szNetworkSessionTypeParam = "NetworkSessionType";
    const string g_szRefRastParam = "RefRast";
    const string g_szSettingsFilenameParam = "SettingsFilename";
    const string g_szRefWidthParam = "RefWidth";
    const string g_szRefHeightParam = "RefHeight";
 
    const string g_szDefaultSettingsFilename = "DefaultSettings.txt";
    #endregion

    #region Member Variables

    PARAMS m_CommandLineParams;

    List<TESTCOMMAND> m_TestCommandList;

    bool m_bInitialized;

    #endregion

    #region Member Functions

    /// <summary>
    /// Generic constructor - sets command params to their default values
    /// </summary>
    public TESTSETTINGSMANAGER()
    {
        m_CommandLineParams = new PARAMS();
        m_TestCommandList = new List<TESTCOMMAND>();
        m_bInitialized = false;
    }

    /// <summary>
    /// Returns true when the argument sets a known setting; such an argument is consumed and never
    /// becomes a test command.
    /// </summary>
    bool CheckAnArgForKnownValue(string szArg)
    {
        string refRast = "";
        string networkType = "systemlink";

        if( HELPER.ParseArgumentForSetting(szArg, g_szRefRastParam, ref refRast))
        {
            // Only the presence of RefRast matters; its value is ignored.
            m_CommandLineParams.m_bUseRefRast = true;
            return true;
        }
        else if( HELPER.ParseArgumentForSetting(szArg, g_szRefWidthParam, ref m_CommandLineParams.m_iRefWidth))
        {
            return true;
        }
        else if( HELPER.ParseArgumentForSetting(szArg, g_szRefHeightParam, ref m_CommandLineParams.m_iRefHeight))
        {
             return true;
        }
        else if (HELPER.ParseArgumentForSetting(szArg, g_szStorageAbstractionFolderParam, ref m_CommandLineParams.m_szStorageAbstractionFolder))
        {
            return true;
        }
        else if(HELPER.ParseArgumentForSetting(szArg, g_szNetworkSessionTypeParam, ref networkType))
        {
            // An unrecognised session type leaves the previous value in place but still counts as
            // a known argument.
            switch(networkType.ToLower())
            {
                case "local":
                    m_CommandLineParams.m_NetworkSessionType = NetworkSessionType.Local;
                    break;
                case "systemlink":
                    m_CommandLineParams.m_NetworkSessionType = NetworkSessionType.SystemLink;
                    break;
                case "playermatch":
                    m_CommandLineParams.m_NetworkSessionType = NetworkSessionType.PlayerMatch;
                    break;
                case "ranked":
                    m_CommandLineParams.m_NetworkSessionType = NetworkSessionType.Ranked;
                    break;
            }
            return true;
        }

        return false;
    }

    /// <summary>
    /// The out value is assigned before any return, so callers get an empty command even on
    /// failure.
    /// </summary>
    bool TurnArgumentIntoTestCommand( string szArgument, out TESTCOMMAND TestCommand)
    {
        TESTCOMMAND tc = new TESTCOMMAND();
        TestCommand = tc;

        // just taken from the string.split sample
        string[] szSplitString = szArgument.Split(':');
        if( szSplitString.Length == 0 )
            return false;
        // With two parameters allowed, "ScreenSelect:Main_Menu" (2 parts) is accepted, while
        // "a:b:c:d" (4 parts) is rejected and dropped.
        if( szSplitString.Length > TESTCOMMAND.g_iMaxCommandParams + 1)  // 1 for command and rest for max number of parameters
            return false;

        if(szSplitString.Length >= 1)
        {
            tc.szCommand = szSplitString[0];
        }
        for( int i=1; i<szSplitString.Length; i++)
        {
            tc.szParam[i-1] = szSplitString[i];
        }
        
        TestCommand = tc;

        return true;
    }
    
    /// <summary>
    /// In builds without DEBUG the call to this method is removed, so no file or command line is
    /// read and PARAMS keeps its defaults.
    /// </summary>
    [Conditional("DEBUG")]
    void ActuallyReadTheFile( string[] szCommandLineArgs)
    {
        // Get the file the commands should be read from
        string[] szArgsToProcess;
        string fileName = HELPER.FindParamValueFromCommandLine(szCommandLineArgs, g_szSettingsFilenameParam);
        // No filename given falls back to DefaultSettings.txt in the working directory.
        if(fileName == "")
            fileName = g_szDefaultSettingsFilename;

        // Try and read it
        if( System.IO.File.Exists(fileName) )
        {
            // When the file exists, its lines replace the command line entirely; only the settings
            // filename is still taken from the command line.
            szArgsToProcess = HELPER.ReadAllLines(fileName);
        }
        else   // if there's no file, we'll assume that we're just parsing the command line args
        {
            szArgsToProcess = szCommandLineArgs;
        }

        // Process the list of args & fill in our commands
        for(int i=0; i<szArgsToProcess.Length; i++)
        {
            // Settings are tried first, so an argument that matches a setting is never queued as a
            // command.
            if(CheckAnArgForKnownValue(szArgsToProcess[i]) == false)
            {
                // It's not an arg we know than it must be a command
                TESTCOMMAND testCommand;
                if( TurnArgumentIntoTestCommand( szArgsToProcess[i], out testCommand))
                {
                        m_TestCommandList.Add(testCommand);
                }
            }
        }
    }

    public void ParseAndStoreCommandLineParams(string[] szCommandLineArgs)
    {
        ActuallyReadTheFile(szCommandLineArgs);
        // Set even when the DEBUG-only read was compiled out and nothing was parsed.
        m_bInitialized = true;
    }

    /// <summary>
    /// Returns the live list; TestExecutorComponent prunes it in place, so changes show up here
    /// too.
    /// </summary>
    public List<TESTCOMMAND> GetTestCommandList()
    {
        return m_TestCommandList;
    }

    public PARAMS GetTestParams()
    {
        return m_CommandLineParams;
    }
    #endregion

    #region Parameters Class
    /// <summary>
    /// Settings read from the command line or settings file; anything not given keeps the defaults
    /// set below.
    /// </summary>
    public class PARAMS
    {
        #region Member Variables

        // Example: Folder abstraction allows us to get rid of the Game1.cs constants StorageFolderLocal through StoreContainerRenderingGame
        public string m_szStorageAbstractionFolder;

        public NetworkSessionType m_NetworkSessionType;

        // If true we create a game running off the reference raster - this is useful for automated testing
        public bool m_bUseRefRast;

        // Basically we're saying -> if refrast is true - then go to this resolution
        public int m_iRefWidth;
        public int m_iRefHeight;

        #endregion

        #region Member Functions

        /// <summary>
        /// Define parameters
        /// </summary>
        public PARAMS()
        {
            // Set defaults
            m_szStorageAbstractionFolder = "DefaultFolderAbstraction";
            m_NetworkSessionType = NetworkSessionType.SystemLink;

            // Default to off
            m_bUseRefRast = false;

            // Default to normal xbox resolution
            m_iRefWidth = 640;
            m_iRefHeight = 480;
        }

        #endregion
    }
    #endregion
}


		
		
		

#endregion
}
