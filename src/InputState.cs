/*
 * Polls all four game pads each frame and keeps the previous frame's states, so presses are seen
 * only on their first frame. Update must run once per frame before any query. It moves the current
 * states to last, reads new ones, clears the ignore mask and advances the auto-repeat timers for
 * each player and move direction. Press queries compare the current state with the last one and
 * honor the ignore mask. Menu moves also fire on repeat ticks while a DPad direction or its left
 * stick twin stays held.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
#endregion

namespace GameStateManagement
{
    /// <summary>
    /// Helper for reading input from the game pads. This class tracks both the current
    /// and previous state of each controller, and implements query methods for the
    /// high level menu actions: DPad or left stick to move (repeating while held),
    /// A or Start to select, B or Back to cancel, shoulders and triggers.
    /// </summary>
    public class InputState
    {
        /// <summary>
        /// Indices 0 to 3 are cast straight to PlayerIndex, one for each controller.
        /// </summary>
        public const int MaxInputs = 4;
        /// <summary>
        /// The first repeat fires this long after a hold starts. Later repeats come every
        /// AutoRepeatFrequencyMS.
        /// </summary>
        const int iAutoRepeatDelayMS = 500;

        public readonly GamePadState[] CurrentGamePadStates = new GamePadState[MaxInputs];
        public readonly GamePadState[] LastGamePadStates = new GamePadState[MaxInputs];

        // menu moves that repeat while held: each a DPad direction and its left stick twin
        enum MenuMove { Up, Down, Left, Right, MAX }
        /// <summary>
        /// Column 0 holds the DPad button and column 1 its stick twin. Rows are indexed by
        /// (int)MenuMove, so their order must match the enum.
        /// </summary>
        static readonly Buttons[,] s_MenuMoveButtons = { { Buttons.DPadUp, Buttons.LeftThumbstickUp },
                                                         { Buttons.DPadDown, Buttons.LeftThumbstickDown },
                                                         { Buttons.DPadLeft, Buttons.LeftThumbstickLeft },
                                                         { Buttons.DPadRight, Buttons.LeftThumbstickRight } };
        /// <summary>
        /// Each timer runs from the start of a hold and is null while both buttons of the pair are
        /// up.
        /// </summary>
        Timer[,] m_HeldTimers = new Timer[MaxInputs, (int)MenuMove.MAX];
        /// <summary>
        /// The elapsed time, in milliseconds, at which the next repeat fires.
        /// </summary>
        int[,] m_iNextRepeatMS = new int[MaxInputs, (int)MenuMove.MAX];
        /// <summary>
        /// True only in the frame a repeat threshold is reached.
        /// </summary>
        bool[,] m_bRepeatNow = new bool[MaxInputs, (int)MenuMove.MAX];

        /// <summary>
        /// Buttons is a flags enum, so several ignored buttons combine into one mask.
        /// </summary>
        Buttons m_IgnoredButtons;

        public int AutoRepeatFrequencyMS = GLOBALS.iDefaultAutoRepeatFrequency;

        //=================================================================================
        /// <summary>
        /// Reads the latest state of the controllers; buttons ignored last frame count again.
        /// </summary>
        public void Update()
        {
            // Clearing the mask here means an ignore lasts at most until the next Update.
            m_IgnoredButtons = 0;

            for ( int i = 0; i < MaxInputs; i++ )
            {
                // The copy has to come before the read. Otherwise last and current would match and
                // no new press would ever be seen.
                LastGamePadStates[i] = CurrentGamePadStates[i];
                CurrentGamePadStates[i] = GamePad.GetState( (PlayerIndex)i );

                for ( int iMove = 0; iMove < (int)MenuMove.MAX; iMove++ )
                {
                    UpdateAutoRepeat( i, iMove );
                }
            }
        }

        //=================================================================================
        void UpdateAutoRepeat( int i, int iMove )
        {
            // Cleared each frame so that each repeat is reported for one frame only.
            m_bRepeatNow[i, iMove] = false;

            if ( CurrentGamePadStates[i].IsButtonUp( s_MenuMoveButtons[iMove, 0] ) && CurrentGamePadStates[i].IsButtonUp( s_MenuMoveButtons[iMove, 1] ) )
            {
                // Dropping the timer on release makes the next hold wait the full first delay
                // again.
                m_HeldTimers[i, iMove] = null;
            }
            else if ( m_HeldTimers[i, iMove] == null )
            {
                // The first frame of a hold only starts the timer. The press itself is reported by
                // IsNewButtonPress, not as a repeat.
                m_HeldTimers[i, iMove] = new Timer();
                m_iNextRepeatMS[i, iMove] = iAutoRepeatDelayMS;
            }
            else if ( m_HeldTimers[i, iMove].GetElapsedMS() >= m_iNextRepeatMS[i, iMove] )
            {
                m_bRepeatNow[i, iMove] = true;
                m_iNextRepeatMS[i, iMove] += AutoRepeatFrequencyMS;
            }
        }

        //=================================================================================
        /// <summary>
        /// Stops a button from counting as pressed for the rest of this frame, or until EnableButtons.
        /// </summary>
        public void IgnoreButton( Buttons button )
        {
            m_IgnoredButtons |= button;
        }

        //=================================================================================
        public void EnableButtons()
        {
            m_IgnoredButtons = 0;
        }

        //=================================================================================
        /// <summary>
        /// Checks for a button newly pressed this frame by the controlling player, or by any
        /// player when controllingPlayer is null; playerIndex tells which player pressed it.
        /// </summary>
        public bool IsNewButtonPress( Buttons button, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex )
        {
            // With a controlling player, only that player's pad is checked.
            if ( controllingPlayer.HasValue )
            {
                playerIndex = controllingPlayer.Value;
                int i = (int)playerIndex;

                // The button must be down now, up last frame and not ignored, so holding it counts
                // only once.
                return ( m_IgnoredButtons & button ) == 0 &&
                       CurrentGamePadStates[i].IsButtonDown( button ) &&
                       LastGamePadStates[i].IsButtonUp( button );
            }

            // With no controlling player, each pad is tried in turn and the lowest index pressing
            // wins.
            for ( int i = 0; i < MaxInputs; i++ )
            {
                if ( IsNewButtonPress( button, (PlayerIndex)i, out playerIndex ) )
                    return true;
            }

            // The out value must be set. It means nothing when the method returns false.
            playerIndex = PlayerIndex.One;
            return false;
        }

        //=================================================================================
        bool IsMenuMove( MenuMove move, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex )
        {
            int iMove = (int)move;

            // The stick press is checked only when the DPad press is false, and whichever call
            // runs last sets playerIndex.
            if ( IsNewButtonPress( s_MenuMoveButtons[iMove, 0], controllingPlayer, out playerIndex ) ||
                 IsNewButtonPress( s_MenuMoveButtons[iMove, 1], controllingPlayer, out playerIndex ) )
            {
                return true;
            }

            for ( int i = 0; i < MaxInputs; i++ )
            {
                // Ignoring either button of the pair also blocks the repeat for that direction.
                if ( ( !controllingPlayer.HasValue || (int)controllingPlayer.Value == i ) &&
                     m_bRepeatNow[i, iMove] && ( m_IgnoredButtons & ( s_MenuMoveButtons[iMove, 0] | s_MenuMoveButtons[iMove, 1] ) ) == 0 )
                {
                    playerIndex = (PlayerIndex)i;
                    return true;
                }
            }

            return false;
        }

        //=================================================================================
        bool IsNewButtonPress( Buttons button, PlayerIndex? controllingPlayer )
        {
            PlayerIndex playerIndex;
            return IsNewButtonPress( button, controllingPlayer, out playerIndex );
        }

        //=================================================================================
        public bool IsMenuSelect( PlayerIndex? controllingPlayer, out PlayerIndex playerIndex )
        {
            // Start counts the same as A.
            return IsNewButtonPress( Buttons.A, controllingPlayer, out playerIndex ) ||
                   IsNewButtonPress( Buttons.Start, controllingPlayer, out playerIndex );
        }

        public bool IsMenuCancel( PlayerIndex? controllingPlayer, out PlayerIndex playerIndex )
        {
            return IsNewButtonPress( Buttons.B, controllingPlayer, out playerIndex ) ||
                   IsNewButtonPress( Buttons.Back, controllingPlayer, out playerIndex );
        }

        public bool IsMenuUp( PlayerIndex? controllingPlayer )
        {
            PlayerIndex playerIndex;
            return IsMenuMove( MenuMove.Up, controllingPlayer, out playerIndex );
        }

        public bool IsMenuDown( PlayerIndex? controllingPlayer )
        {
            PlayerIndex playerIndex;
            return IsMenuMove( MenuMove.Down, controllingPlayer, out playerIndex );
        }

        public bool IsMenuLeft( PlayerIndex? controllingPlayer, out PlayerIndex playerIndex )
        {
            return IsMenuMove( MenuMove.Left, controllingPlayer, out playerIndex );
        }

        public bool IsMenuRight( PlayerIndex? controllingPlayer, out PlayerIndex playerIndex )
        {
            return IsMenuMove( MenuMove.Right, controllingPlayer, out playerIndex );
        }

        // a page at a time: the right stick
        public bool IsMenuUpBig( PlayerIndex? controllingPlayer )
        {
            // These have no auto-repeat: one step for each new push.
            return IsNewButtonPress( Buttons.RightThumbstickUp, controllingPlayer );
        }

        public bool IsMenuDownBig( PlayerIndex? controllingPlayer )
        {
            return IsNewButtonPress( Buttons.RightThumbstickDown, controllingPlayer );
        }

        public bool IsMenuLeftShoulder( PlayerIndex? controllingPlayer )
        {
            return IsNewButtonPress( Buttons.LeftShoulder, controllingPlayer );
        }

        public bool IsMenuRightShoulder( PlayerIndex? controllingPlayer )
        {
            return IsNewButtonPress( Buttons.RightShoulder, controllingPlayer );
        }

        public bool IsMenuLeftTrigger( PlayerIndex? controllingPlayer )
        {
            return IsNewButtonPress( Buttons.LeftTrigger, controllingPlayer );
        }

        public bool IsMenuRightTrigger( PlayerIndex? controllingPlayer )
        {
            return IsNewButtonPress( Buttons.RightTrigger, controllingPlayer );
        }
    }
}
