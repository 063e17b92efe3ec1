/*
 * Launches Host.dll as a child dotnet process, feeds it a command script on standard input and
 * turns the printed lines into data that tests can check. Start puts PERSISTENT_DATA_PATH, and
 * RANDOM_SEED when one is given, into the child's environment. It waits at most two minutes and
 * fails the test on any line starting with "error:" or "Exception". Shows, Scenes and
 * Announcements are all read from Lines. A DataPath from one run can be passed to the next, so a
 * later run reads the save file an earlier one wrote.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// Runs the built host as a player runs it: a script of commands on standard input, with
/// PERSISTENT_DATA_PATH set to a fresh temporary folder unless one is handed on.
/// </summary>
public sealed class HostRun
{
    /// <summary>
    /// NewSave waits past the splash, types a name and creates the save, then waits out the load.
    /// Continue takes the same path for a folder that already holds a save, so no name is typed.
    /// </summary>
    public const string NewSave = "wait 3.2\nStartScreen.StartGame\nwait 0.5\ntype username Alice\nLoadingStartScreen.CreateSave\nwait 3.2\n";
    public const string Continue = "wait 3.2\nStartScreen.StartGame\nwait 3.2\n";

    public string DataPath { get; private set; }
    public string Output { get; private set; }
    public string[] Lines { get; private set; }

    public static HostRun Start(string script, string dataPath = null, string seed = null)
    {
        HostRun run = new HostRun { DataPath = dataPath ?? Directory.CreateTempSubdirectory("wrestling").FullName };
        ProcessStartInfo info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            UseShellExecute = false,
        };
        info.Environment["PERSISTENT_DATA_PATH"] = run.DataPath;
        if (seed != null) info.Environment["RANDOM_SEED"] = seed;
        using (Process process = Process.Start(info))
        {
            // Output is read in the background before the script is written, so a host that fills
            // the output pipe before it has read all its input cannot block both processes.
            System.Threading.Tasks.Task<string> output = process.StandardOutput.ReadToEndAsync();
            process.StandardInput.Write(script);
            // Closing the stream gives the host end of input after the last command.
            process.StandardInput.Close();
            Assert.True(process.WaitForExit(120000), "the host did not end");
            run.Output = output.Result;
        }
        // A trailing carriage return is dropped, so checks match whichever line ending the host
        // writes.
        run.Lines = run.Output.Split('\n').Select(l => l.TrimEnd('\r')).ToArray();
        Assert.DoesNotContain(run.Lines, l => l.StartsWith("error:") || l.StartsWith("Exception"));
        return run;
    }

    /// <summary>What each `show` printed, in order: the name before the first ': ' mapped to the rest.</summary>
    public List<Dictionary<string, string>> Shows
    {
        get
        {
            // A line "active scene X" opens a new show. Later "name: value" lines add name to
            // value, and "player P at V" lines add "player P" to V. Lines before the first show
            // are skipped, and a repeated name keeps its last value. The 13 is the length of
            // "active scene ".
            List<Dictionary<string, string>> shows = new List<Dictionary<string, string>>();
            foreach (string line in Lines)
            {
                if (line.StartsWith("active scene ")) shows.Add(new Dictionary<string, string> { ["scene"] = line.Substring(13) });
                else if (shows.Count > 0 && line.Contains(": ")) shows[shows.Count - 1][line.Substring(0, line.IndexOf(": "))] = line.Substring(line.IndexOf(": ") + 2);
                else if (shows.Count > 0 && line.StartsWith("player ")) shows[shows.Count - 1][line.Substring(0, line.IndexOf(" at "))] = line.Substring(line.IndexOf(" at ") + 4);
            }
            return shows;
        }
    }

    public string SavePath { get { return Path.Combine(DataPath, "Savedata0_1.daan"); } }

    public SaveData Save()
    {
        SaveData save = Serializer.Load<SaveData>(SavePath);
        Assert.NotNull(save);
        return save;
    }

    /// <summary>The scenes loaded, in order.</summary>
    public string[] Scenes { get { return Lines.Where(l => l.StartsWith("scene ")).Select(l => l.Substring(6)).ToArray(); } }

    /// <summary>The announcer's text in each show, with repeats folded.</summary>
    public List<string> Announcements
    {
        get
        {
            List<string> seen = new List<string>();
            foreach (Dictionary<string, string> show in Shows)
                if (show.TryGetValue("announcer", out string text) && (seen.Count == 0 || seen[seen.Count - 1] != text)) seen.Add(text);
            return seen;
        }
    }

    public static float Fill(Dictionary<string, string> show, string image)
    {
        string value = show[image];
        // Reads the last word, so "image RamsiSprite fill 1.000" gives 1.
        return float.Parse(value.Substring(value.LastIndexOf(' ') + 1), System.Globalization.CultureInfo.InvariantCulture);
    }

    public static float X(Dictionary<string, string> show, string player)
    {
        string value = show["player " + player + "(Clone)"];
        // Takes the first coordinate, so "(1.5, 0.0, 0.0)" gives 1.5.
        return float.Parse(value.Trim('(', ')').Split(',')[0], System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>Script lines that show the screen every step seconds for the given time.</summary>
    public static string Watch(float seconds, float step = 0.5f)
    {
        // The count rounds up, so Watch(1.2) gives three wait-and-show pairs, 1.5 s in all.
        // Invariant keeps the dot in 0.5 under any culture.
        return string.Concat(Enumerable.Repeat(FormattableString.Invariant($"wait {step}\nshow\n"), (int)Math.Ceiling(seconds / step)));
    }
}
