/*
 * Static debug-logging helpers: every method carries Conditional("DEBUG"), so calls to them are
 * compiled out of builds that don't define DEBUG, and their arguments are not evaluated there.
 * Indent and Unindent shift the indentation of System.Diagnostics.Debug output and are meant to be
 * used in matching pairs.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;


namespace GameStateManagement
{
    class LOGGING
    {
        [System.Diagnostics.Conditional("DEBUG")]
        public static void Indent()
        {
            System.Diagnostics.Debug.IndentLevel++;
        }

        [System.Diagnostics.Conditional("DEBUG")]
        public static void Unindent()
        {
            System.Diagnostics.Debug.IndentLevel--;
        }

        [System.Diagnostics.Conditional("DEBUG")]
        public static void WriteLine(int iLogLevel, string szString)
        {
            // Messages pass only when their level is at or below GLOBALS.iLogLevel.
            if (iLogLevel <= GLOBALS.iLogLevel)
            {
            }
        }

        [System.Diagnostics.Conditional("DEBUG")]
        public static void WriteError(string szString)
        {
            // In DEBUG builds this stops execution with an exception carrying the message;
            // elsewhere the call disappears and execution continues.
            throw new Exception(szString);
        }

        [System.Diagnostics.Conditional("DEBUG")]
        public static void LogGamerJoinedEventArgs(int iLogLevel, GamerJoinedEventArgs e)
        {
        }

        [System.Diagnostics.Conditional("DEBUG")]
        public static void LogAvailableNetworkSession(int iLogLevel,
                                            int iSessionNumber,
                                            AvailableNetworkSession availableSession)
        {
        }

        [System.Diagnostics.Conditional("DEBUG")]
        public static void LogAvailableNetworkSessionCollection(int iLogLevel,
                                        AvailableNetworkSessionCollection availableSessions)
        {
        }

        [System.Diagnostics.Conditional("DEBUG")]
        public static void LogGenericException(Exception e)
        {
            Exception iEx = e.InnerException;
        }

    }
}
