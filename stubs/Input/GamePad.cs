// Stand-in for the XNA Game Studio 3.1 game pad (Microsoft.Xna.Framework.Input), written for this project.
// The four controllers are typed on standard input, one line at a time:
//   [One|Two|Three|Four] <Button> [<Button> ...]   buttons of Buttons held together (controller One by default);
//                                                   down for one frame, then released for one frame
//   wait <N>                                        holds the next line back N milliseconds
// A thumbstick direction sets that stick's axis to +/-1 and a trigger to 1 for the frame. An unknown word is
// reported on standard error and skipped; the end of input changes nothing.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Microsoft.Xna.Framework.Input
{
    [Flags]
    public enum Buttons
    {
        DPadUp = 1 << 0,
        DPadDown = 1 << 1,
        DPadLeft = 1 << 2,
        DPadRight = 1 << 3,
        Start = 1 << 4,
        Back = 1 << 5,
        LeftStick = 1 << 6,
        RightStick = 1 << 7,
        LeftShoulder = 1 << 8,
        RightShoulder = 1 << 9,
        BigButton = 1 << 10,
        A = 1 << 11,
        B = 1 << 12,
        X = 1 << 13,
        Y = 1 << 14,
        LeftTrigger = 1 << 15,
        RightTrigger = 1 << 16,
        LeftThumbstickUp = 1 << 17,
        LeftThumbstickDown = 1 << 18,
        LeftThumbstickLeft = 1 << 19,
        LeftThumbstickRight = 1 << 20,
        RightThumbstickUp = 1 << 21,
        RightThumbstickDown = 1 << 22,
        RightThumbstickLeft = 1 << 23,
        RightThumbstickRight = 1 << 24,
    }

    public struct GamePadThumbSticks
    {
        public GamePadThumbSticks(Vector2 leftThumbstick, Vector2 rightThumbstick) : this()
        {
            Left = leftThumbstick;
            Right = rightThumbstick;
        }

        public Vector2 Left { get; private set; }
        public Vector2 Right { get; private set; }
    }

    public struct GamePadTriggers
    {
        public GamePadTriggers(float leftTrigger, float rightTrigger) : this()
        {
            Left = leftTrigger;
            Right = rightTrigger;
        }

        public float Left { get; private set; }
        public float Right { get; private set; }
    }

    public struct GamePadCapabilities
    {
        public bool HasLeftXThumbStick { get { return true; } }
        public bool HasRightXThumbStick { get { return true; } }
    }

    public struct GamePadState
    {
        readonly Buttons m_Buttons;

        internal GamePadState(Buttons buttons)
        {
            m_Buttons = buttons;
        }

        public GamePadThumbSticks ThumbSticks
        {
            get
            {
                // Each axis is only -1, 0 or 1, built from the typed thumbstick direction buttons,
                // so opposite directions held together give 0; XNA reports the analog stick
                // position anywhere from -1 to 1.
                return new GamePadThumbSticks(new Vector2(Axis(Buttons.LeftThumbstickRight, Buttons.LeftThumbstickLeft), Axis(Buttons.LeftThumbstickUp, Buttons.LeftThumbstickDown)),
                                              new Vector2(Axis(Buttons.RightThumbstickRight, Buttons.RightThumbstickLeft), Axis(Buttons.RightThumbstickUp, Buttons.RightThumbstickDown)));
            }
        }

        public GamePadTriggers Triggers
        {
            // Triggers here are only 0 or 1; XNA gives analog trigger values anywhere from 0 to 1.
            get { return new GamePadTriggers(IsButtonDown(Buttons.LeftTrigger) ? 1f : 0f, IsButtonDown(Buttons.RightTrigger) ? 1f : 0f); }
        }

        float Axis(Buttons positive, Buttons negative)
        {
            return (IsButtonDown(positive) ? 1f : 0f) - (IsButtonDown(negative) ? 1f : 0f);
        }

        public bool IsButtonDown(Buttons button) { return (m_Buttons & button) == button; }
        public bool IsButtonUp(Buttons button) { return !IsButtonDown(button); }
    }

    public static class GamePad
    {
        public static GamePadState GetState(PlayerIndex playerIndex) { return TypedController.GetState(playerIndex); }
        /// <summary>
        /// The same capabilities come back for every player index, whether or not a controller is
        /// there; XNA reports what the controller at that index actually has.
        /// </summary>
        public static GamePadCapabilities GetCapabilities(PlayerIndex playerIndex) { return new GamePadCapabilities(); }
    }

    internal static class TypedController
    {
        static readonly Dictionary<string, PlayerIndex> s_Controllers = new Dictionary<string, PlayerIndex>(StringComparer.OrdinalIgnoreCase)
        {
            { "One", PlayerIndex.One }, { "Two", PlayerIndex.Two }, { "Three", PlayerIndex.Three }, { "Four", PlayerIndex.Four },
        };

        static ConcurrentQueue<string> s_Lines = new ConcurrentQueue<string>();
        static readonly Buttons[] s_Held = new Buttons[4];
        static bool s_bHolding;
        static readonly Stopwatch s_Clock = Stopwatch.StartNew();
        static long s_lNextLineMS;

        internal static void Start(TextReader reader)
        {
            ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
            s_Lines = lines;
            Thread thread = new Thread(() =>
            {
                string szLine;
                while ((szLine = reader.ReadLine()) != null)
                    lines.Enqueue(szLine);
            });
            thread.IsBackground = true;
            thread.Name = "Typed controller";
            thread.Start();
        }

        internal static GamePadState GetState(PlayerIndex playerIndex)
        {
            return new GamePadState(s_Held[(int)playerIndex]);
        }

        // called once a frame before Update: a held line is released, else the next line is taken when it is due
        internal static void Tick()
        {
            if (s_bHolding)
            {
                Array.Clear(s_Held, 0, s_Held.Length);
                s_bHolding = false;
                return;
            }

            string szLine;
            if (s_Clock.ElapsedMilliseconds < s_lNextLineMS || !s_Lines.TryDequeue(out szLine))
                return;

            string[] words = szLine.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            int iWaitMS;
            if (words.Length == 2 && words[0] == "wait" && int.TryParse(words[1], out iWaitMS))
            {
                s_lNextLineMS = s_Clock.ElapsedMilliseconds + iWaitMS;
                return;
            }

            PlayerIndex player = PlayerIndex.One;
            Buttons pressed = 0;
            foreach (string szWord in words)
            {
                Buttons button;
                PlayerIndex named;
                if (s_Controllers.TryGetValue(szWord, out named))
                    player = named;
                else if (char.IsLetter(szWord[0]) && Enum.TryParse(szWord, true, out button))
                    pressed |= button;
                else
                    Console.Error.WriteLine("controller: unknown word '" + szWord + "' skipped");
            }
            s_Held[(int)player] = pressed;
            s_bHolding = pressed != 0;
        }
    }
}
