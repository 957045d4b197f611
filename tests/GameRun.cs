using System.Diagnostics;
using System.Text;

namespace Tests;

// Starts the built game as a user does (its output folder as working directory), types controller lines on
// its standard input and reads its text screen from standard output. Storage and music folders are the
// run's own, so runs do not meet.
public sealed class GameRun : IDisposable
{
    static readonly TimeSpan s_DefaultTimeout = TimeSpan.FromSeconds(30);

    readonly Process m_Process;
    readonly List<string> m_Lines = new();
    int m_iReadFrom;

    public string StorageFolder { get; }
    public string MusicFolder { get; }

    public GameRun(string storageFolder = null, string musicFolder = null, params string[] args)
    {
        StorageFolder = storageFolder ?? NewFolder();
        MusicFolder = musicFolder ?? NewFolder();
        ProcessStartInfo psi = new("dotnet") { WorkingDirectory = AppContext.BaseDirectory, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
        psi.ArgumentList.Add("AvatarBoogie2.dll");
        foreach (string arg in args)
            psi.ArgumentList.Add(arg);
        psi.Environment["XNA_STORAGE"] = StorageFolder;
        psi.Environment["XNA_MUSIC"] = MusicFolder;
        m_Process = Process.Start(psi);
        m_Process.OutputDataReceived += (_, e) => { if (e.Data != null) lock (m_Lines) { m_Lines.Add(e.Data); Monitor.PulseAll(m_Lines); } };
        m_Process.ErrorDataReceived += (_, e) => { if (e.Data != null) lock (m_Lines) { m_Lines.Add("stderr: " + e.Data); Monitor.PulseAll(m_Lines); } };
        m_Process.BeginOutputReadLine();
        m_Process.BeginErrorReadLine();
    }

    public static string NewFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), "ab2-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return folder;
    }

    public void Type(params string[] lines)
    {
        foreach (string line in lines)
            m_Process.StandardInput.WriteLine(line);
        m_Process.StandardInput.Flush();
    }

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
                if (left <= TimeSpan.Zero || (m_Process.HasExited && m_iReadFrom >= m_Lines.Count))
                    throw new TimeoutException("no screen line with " + what + "; the screen said:\n" + Tail());
                Monitor.Wait(m_Lines, left < TimeSpan.FromMilliseconds(200) ? left : TimeSpan.FromMilliseconds(200));
            }
        }
    }

    // the lines of the next printed frame that contains the text
    public List<string> WaitForFrame(string text, TimeSpan? timeout = null)
    {
        WaitFor(text, timeout);
        lock (m_Lines)
        {
            int start = m_Lines.FindLastIndex(m_iReadFrom - 1, line => line.StartsWith("--- frame "));
            int stop = m_Lines.FindIndex(m_iReadFrom, line => line.StartsWith("--- frame "));
            if (stop < 0)
                stop = m_Lines.Count;
            return m_Lines.GetRange(start + 1, stop - start - 1);
        }
    }

    public bool WaitForExit(TimeSpan timeout) => m_Process.WaitForExit((int)timeout.TotalMilliseconds);

    string Tail()
    {
        StringBuilder sb = new();
        foreach (string line in m_Lines.Skip(Math.Max(0, m_Lines.Count - 60)))
            sb.AppendLine(line);
        return sb.ToString();
    }

    public void Dispose()
    {
        if (!m_Process.HasExited)
            m_Process.Kill(true);
        m_Process.Dispose();
    }
}
