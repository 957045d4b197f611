using System.Collections.Concurrent;
using System.Diagnostics;
using System.Text;
using GameStateManagement;
using Microsoft.Xna.Framework;

namespace Tests;

// The game's text screen as the tests read it: lines come in as the game prints them, and WaitFor reads on
// from where the last read stopped.
public abstract class ScreenReader : IDisposable
{
    static readonly TimeSpan s_DefaultTimeout = TimeSpan.FromSeconds(30);

    readonly List<string> m_Lines = new();
    /// <summary>
    /// Index of the first unread line. It only moves forward, so a line that was matched once is
    /// never matched again.
    /// </summary>
    int m_iReadFrom;

    protected void AddLine(string line)
    {
        // Lines arrive on the process output threads. PulseAll wakes waiters in WaitFor and
        // WaitForFrame.
        lock (m_Lines)
        {
            m_Lines.Add(line);
            Monitor.PulseAll(m_Lines);
        }
    }

    protected abstract bool HasEnded { get; }
    public abstract void Type(params string[] lines);
    public abstract void Dispose();

    // the next screen line (after what was read so far) that contains the text; fails after the timeout
    public string WaitFor(string text, TimeSpan? timeout = null)
    {
        return WaitFor(line => line.Contains(text), "'" + text + "'", timeout);
    }

    public string WaitFor(Func<string, bool> match, string what, TimeSpan? timeout = null)
    {
        DateTime end = DateTime.UtcNow + (timeout ?? s_DefaultTimeout);
        lock (m_Lines)
        {
            while (true)
            {
                for (; m_iReadFrom < m_Lines.Count; m_iReadFrom++)
                {
                    if (match(m_Lines[m_iReadFrom]))
                        return m_Lines[m_iReadFrom++];
                }
                TimeSpan left = end - DateTime.UtcNow;
                // The lines already in are scanned before this check, so output printed just
                // before the game ended is still found.
                if (left <= TimeSpan.Zero || HasEnded)
                    throw new TimeoutException("no screen line with " + what + "; the screen said:\n" + string.Join("\n", m_Lines.Skip(Math.Max(0, m_Lines.Count - 60))));
                // The 100 ms limit rechecks the timeout and HasEnded, since the game ending adds
                // no line and sends no pulse.
                Monitor.Wait(m_Lines, TimeSpan.FromMilliseconds(100));
            }
        }
    }

    // the lines of the next printed frame in which a line contains the text
    public List<string> WaitForFrame(string text, TimeSpan? timeout = null)
    {
        return WaitForFrame(frame => frame.Any(line => line.Contains(text)), "'" + text + "'", timeout);
    }

    // the lines of the next printed frame that matches (a frame is printed at once: its lines are all in
    // when the next frame starts, or when no line has come for a moment)
    public List<string> WaitForFrame(Func<List<string>, bool> match, string what, TimeSpan? timeout = null)
    {
        DateTime end = DateTime.UtcNow + (timeout ?? s_DefaultTimeout);
        while (true)
        {
            // Consumes the frame header, so the frame's lines start at m_iReadFrom. If no time is
            // left, the lines already in are still scanned once before the timeout.
            WaitFor(line => line.StartsWith("--- frame "), "a frame with " + what, end - DateTime.UtcNow);
            lock (m_Lines)
            {
                int stop;
                // The frame ends at the next header. Monitor.Wait returns false after 100 ms with
                // no new line, and that also ends the frame.
                while ((stop = m_Lines.FindIndex(m_iReadFrom, line => line.StartsWith("--- frame "))) < 0 && Monitor.Wait(m_Lines, 100))
                {
                }
                // With no next header, the frame runs to the last line received.
                List<string> frame = m_Lines.GetRange(m_iReadFrom, (stop < 0 ? m_Lines.Count : stop) - m_iReadFrom);
                if (match(frame))
                {
                    // Only a matching frame is consumed. A frame that does not match is skipped by
                    // the next header search.
                    m_iReadFrom += frame.Count;
                    return frame;
                }
            }
        }
    }

    // the avatars line of a frame still to come where the avatars drawn and moving match
    public string WaitForAvatars(Func<int, int, bool> match, string what, TimeSpan? timeout = null)
    {
        // "avatars: 4 drawn, 0 moving" splits on spaces into ["avatars:", "4", "drawn,", "0",
        // "moving"], so drawn is item 1 and moving is item 3.
        return WaitFor(line => line.StartsWith("avatars: ") && match(int.Parse(line.Split(' ')[1]), int.Parse(line.Split(' ')[3])), what, timeout);
    }

    public static string NewFolder()
    {
        // Format "N" gives 32 hex digits without hyphens, so each call makes a fresh folder.
        string folder = Path.Combine(Path.GetTempPath(), "ab2-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return folder;
    }
}

// Starts the built game as a user does (its output folder as working directory), types controller lines on
// its standard input and reads its text screen from standard output. Storage and music folders are the
// run's own unless given, so runs do not meet.
public sealed class GameRun : ScreenReader
{
    readonly Process m_Process;

    public GameRun(string storageFolder = null, params string[] args)
    {
        // The working directory is the test output folder, where AvatarBoogie2.dll must be.
        // Standard error is read as well, so its lines reach the screen too.
        ProcessStartInfo psi = new("dotnet") { WorkingDirectory = AppContext.BaseDirectory, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
        psi.ArgumentList.Add("AvatarBoogie2.dll");
        foreach (string arg in args)
            psi.ArgumentList.Add(arg);
        // Two runs given the same storage folder see each other's saved settings. The music folder
        // is always new.
        psi.Environment["XNA_STORAGE"] = storageFolder ?? NewFolder();
        psi.Environment["XNA_MUSIC"] = NewFolder();
        m_Process = Process.Start(psi);
        // A null Data marks the end of the stream.
        m_Process.OutputDataReceived += (_, e) => { if (e.Data != null) AddLine(e.Data); };
        m_Process.ErrorDataReceived += (_, e) => { if (e.Data != null) AddLine("stderr: " + e.Data); };
        // Reading begins only after both handlers are attached, so no early line is lost.
        m_Process.BeginOutputReadLine();
        m_Process.BeginErrorReadLine();
    }

    protected override bool HasEnded => m_Process.HasExited;

    public override void Type(params string[] lines)
    {
        foreach (string line in lines)
            m_Process.StandardInput.WriteLine(line);
        // Flushing hands the lines to the game at once, not when the buffer fills.
        m_Process.StandardInput.Flush();
    }

    public bool WaitForExit(TimeSpan timeout) => m_Process.WaitForExit((int)timeout.TotalMilliseconds);

    // quits from the dance menu as a player of the trial does: Back, past the Buy screen, Exit To Dashboard;
    // a moment first, as menus that were just left save the settings when they finish leaving
    public void ExitToDashboard()
    {
        Type("wait 1000", "Back");
        WaitFor("A: Purchase");
        Type("B");
        WaitFor("Exit To Dashboard");
        // Exit To Dashboard sits below Resume Dancing, the first entry of the Exit menu.
        Type("DPadDown", "A");
        Assert.True(WaitForExit(TimeSpan.FromSeconds(10)), "the game did not end");
    }

    public override void Dispose()
    {
        // Kill(true) also ends any child processes.
        if (!m_Process.HasExited)
            m_Process.Kill(true);
        m_Process.Dispose();
    }
}

// Runs the game inside the test process, as Program.Main joins it, for the tests of the full version: the
// stand-in's trial answer can only be set by a test's own call, in this process. The game keeps its state in
// statics, so these runs go one at a time (the "in-process game" collection) and share one storage folder.
public sealed class InProcessGameRun : ScreenReader
{
    /// <summary>
    /// Static, so every in-process run within one test process shares this folder.
    /// </summary>
    public static readonly string MusicFolder = NewFolder();
    static readonly string s_StorageFolder = NewFolder();

    readonly BlockingCollection<string> m_Controller = new();
    readonly Thread m_Thread;
    GameStateManagementGame m_Game;
    volatile bool m_bEnded;

    public InProcessGameRun()
    {
        // Environment variables and the current directory are process-wide, so they are set before
        // the game thread starts.
        Environment.SetEnvironmentVariable("XNA_STORAGE", s_StorageFolder);
        Environment.SetEnvironmentVariable("XNA_MUSIC", MusicFolder);
        Directory.SetCurrentDirectory(AppContext.BaseDirectory);
        // Host.Screen and Host.Controller are replaced for each run, which is why these runs
        // cannot overlap.
        Host.Screen = new LineWriter(AddLine);
        Host.Controller = new LineReader(m_Controller);

        m_Thread = new Thread(() =>
        {
            try
            {
                using (m_Game = new GameStateManagementGame(new string[0]))
                {
                    GLOBALS.Game = m_Game;
                    m_Game.Run();
                }
            }
            catch (Exception e)
            {
                // The exception becomes a screen line, so a failed wait shows it among the last
                // lines.
                AddLine("exception: " + e);
            }
            // Set even after an exception, so waits stop at once instead of running to the
            // timeout.
            m_bEnded = true;
        });
        m_Thread.Start();
    }

    protected override bool HasEnded => m_bEnded;

    public override void Type(params string[] lines)
    {
        foreach (string line in lines)
            m_Controller.Add(line);
    }

    public override void Dispose()
    {
        // m_Game is assigned on the game thread. Exit must wait until the game exists, or until
        // the thread has ended without it.
        while (m_Game == null && !m_bEnded)
            Thread.Sleep(10);
        m_Game?.Exit();
        m_Thread.Join();
        // After this, ReadLine returns null once the queue is empty.
        m_Controller.CompleteAdding();
    }

    sealed class LineWriter(Action<string> addLine) : TextWriter
    {
        public override Encoding Encoding => Encoding.UTF8;
        public override void WriteLine(string value)
        {
            // One WriteLine may carry several lines. Each one is added on its own so line matching
            // sees them separately.
            foreach (string line in value.Split('\n'))
                addLine(line);
        }
    }

    sealed class LineReader(BlockingCollection<string> lines) : TextReader
    {
        /// <summary>
        /// TryTake returns false only when adding is complete and the queue is empty, so this acts
        /// as end of input.
        /// </summary>
        public override string ReadLine() => lines.TryTake(out string line, Timeout.Infinite) ? line : null;
    }
}

/// <summary>
/// The game keeps its state in statics, so the tests in this collection must never run in parallel.
/// </summary>
[CollectionDefinition("in-process game", DisableParallelization = true)]
public class InProcessGameCollection { }
