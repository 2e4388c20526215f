using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The start (example/) run as a user runs it, with its own data folder that outlives one run, so
/// a second run is a restart.
/// </summary>
public sealed class App : IDisposable
{
    public readonly string Folder = Path.Combine(Path.GetTempPath(), "cards-test-" + Guid.NewGuid());
    public string Data => Path.Combine(Folder, "data");
    public string Cache => Path.Combine(Folder, "cache");
    public string Language = "en_US.UTF-8";
    public bool Silent;

    /// <summary>What the start printed: [0] at the start, [i] after the i-th command.</summary>
    public string[] Run(params string[] commands)
    {
        using var running = Start();
        return new[] { running.Screen }.Concat(commands.Select(running.Do)).ToArray();
    }

    public Running Start()
    {
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "example.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            StandardInputEncoding = new UTF8Encoding(false),
            StandardOutputEncoding = Encoding.UTF8,
        };
        start.Environment["APP_DATA_PATH"] = Data;
        start.Environment["APP_CACHE_PATH"] = Cache;
        start.Environment["APP_MICROPHONE_WAV"] = Silent ? "" : Voice();
        start.Environment["LANG"] = Language;
        return new Running(Process.Start(start));
    }

    /// <summary>A running start, answering one command at a time.</summary>
    public sealed class Running : IDisposable
    {
        private readonly Process _process;
        public readonly string Screen;

        public Running(Process process)
        {
            _process = process;
            Screen = Read();
        }

        public string Do(string command)
        {
            _process.StandardInput.WriteLine(command);
            return Read();
        }

        /// <summary>Up to the blank line that ends a screen.</summary>
        private string Read()
        {
            var output = new StringBuilder();
            var screen = false;
            for (var line = _process.StandardOutput.ReadLine(); line != null; line = _process.StandardOutput.ReadLine())
            {
                output.AppendLine(line);
                if (line.StartsWith("== ")) screen = true;
                else if (screen && line.Length == 0) break;
            }
            Assert.DoesNotContain("exception:", output.ToString());
            return output.ToString();
        }

        public void Dispose()
        {
            _process.StandardInput.Close();
            _process.WaitForExit();
            _process.Dispose();
        }
    }

    /// <summary>The texts shown under one part of the screen, in order ("" when the part is not shown).</summary>
    public static string[] Part(string screen, string name)
    {
        var lines = screen.Split('\n');
        var start = Array.FindIndex(lines, l => l == name || l.StartsWith(name + " "));
        if (start < 0) return new string[0];
        return lines.Skip(start + 1).TakeWhile(l => l.StartsWith(" "))
            .Select(l => Regex.Match(l, "\"(.*)\"").Groups[1].Value).Where(t => t.Length > 0).ToArray();
    }

    /// <summary>The calculator gate's button with the right answer to its question, or one with a wrong answer.</summary>
    public static string AnswerButton(string gate, bool right)
    {
        var question = Regex.Match(gate, "\"(\\d) x (\\d) = \\?\"");
        var product = (int.Parse(question.Groups[1].Value) * int.Parse(question.Groups[2].Value)).ToString();
        return Regex.Matches(gate, "(Answer\\d) \"(\\d+)\"").First(m => (m.Groups[2].Value == product) == right).Groups[1].Value;
    }

    /// <summary>Opens Settings as a user does, holding the settings button.</summary>
    public static readonly string[] ToSettings = { "press SettingsButton", "wait 3" };

    /// <summary>An earlier run's data: the default deck and own cards, newest first (own0, own1...).</summary>
    public void Seed(int count, bool inDeckAndHistory = false)
    {
        Directory.CreateDirectory(Data);
        var cards = string.Join(",", Enumerable.Range(0, count).Select(i =>
        {
            File.Copy(Path.Combine(AppContext.BaseDirectory, "Resources", "Illust", "water.png"), Path.Combine(Data, $"own{i}.png"), true);
            File.WriteAllBytes(Path.Combine(Data, $"own{i}.mp3"), new byte[16000 * 4]);
            return $"{{\"key\":\"own{i}\",\"image\":\"own{i}.png\",\"sound\":\"own{i}.mp3\",\"description\":\"Own {i}\",\"category\":\"original\"}}";
        }));
        var deck = string.Join(",", new[] { ("water", "need"), ("giveMe", "need"), ("toilet", "need"), ("wantToGo", "need") }
            .Select(c => $"{{\"key\":\"{c.Item1}\",\"image\":\"{c.Item1}\",\"sound\":\"{c.Item1}\",\"description\":\"\",\"category\":\"{c.Item2}\"}}"));
        var history = inDeckAndHistory ? cards : "";
        if (inDeckAndHistory) deck = cards + "," + deck;
        File.WriteAllText(Path.Combine(Data, "PlayerData.json"),
            $"{{\"originalCards\":[{cards}],\"historyCards\":[{history}],\"deckCards\":[{deck}]}}");
    }

    /// <summary>A second of a loud tone at 8 kHz, for the microphone to record.</summary>
    private string Voice()
    {
        var file = Path.Combine(Folder, "voice.wav");
        if (File.Exists(file)) return file;
        Directory.CreateDirectory(Folder);
        var samples = Enumerable.Range(0, 8000).SelectMany(i => BitConverter.GetBytes((short)(8000 * Math.Sin(i / 3.0)))).ToArray();
        using var wav = new BinaryWriter(File.Create(file));
        wav.Write(Encoding.ASCII.GetBytes("RIFF"));
        wav.Write(36 + samples.Length);
        wav.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
        wav.Write(16);
        wav.Write((short)1);
        wav.Write((short)1);
        wav.Write(8000);
        wav.Write(16000);
        wav.Write((short)2);
        wav.Write((short)16);
        wav.Write(Encoding.ASCII.GetBytes("data"));
        wav.Write(samples.Length);
        wav.Write(samples);
        return file;
    }

    public void Dispose()
    {
        if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
    }
}
