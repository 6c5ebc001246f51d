using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

/// Runs the player (stubs/Player) as the user does: a data folder, commands on standard input, the printed answers back.
public sealed class PlayerRun
{
	public string DataPath { get; }

	public PlayerRun(string p_dataPath = null)
	{
		// Each player gets a new temporary folder unless a path is given.
		DataPath = p_dataPath ?? Directory.CreateTempSubdirectory("msvr").FullName;
	}

	/// p_culture: the locale the player runs in (LC_ALL), the machine's when null
	public string Run(string p_commands, string p_serverUrl = null, string p_culture = null)
	{
		ProcessStartInfo info = new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "Player.dll")}\" --data \"{DataPath}\"")
		{
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false
		};
		// Set to empty rather than left unset, so a value inherited from the test machine never
		// reaches the player.
		info.Environment["GAME_SERVER_URL"] = p_serverUrl ?? string.Empty;
		if (p_culture != null) { info.Environment["LC_ALL"] = p_culture; }
		using Process process = Process.Start(info);
		// Standard error is read in the background before input is written, so neither pipe can
		// fill and block the other.
		var error = process.StandardError.ReadToEndAsync();
		// Carriage returns are removed so Windows line endings never reach the commands. The
		// appended quit ends the player.
		process.StandardInput.Write(p_commands.Replace("\r", string.Empty) + "\nquit\n");
		process.StandardInput.Close();
		string output = process.StandardOutput.ReadToEnd();
		if (!process.WaitForExit(180000)) { process.Kill(true); }
		// Standard error comes after all of standard output, not interleaved with it.
		return output + error.Result;
	}

	public string PlayerPrefs => File.ReadAllText(Path.Combine(DataPath, "PlayerPrefs.txt"));

	/// a player whose save starts with these PlayerPrefs lines ("key\ttype\tvalue")
	public static PlayerRun WithPrefs(params string[] p_lines)
	{
		PlayerRun player = new PlayerRun();
		File.WriteAllText(Path.Combine(player.DataPath, "PlayerPrefs.txt"), string.Join("\n", p_lines) + "\n");
		return player;
	}

	/// the same with the fields of each line separated by spaces ("key type value")
	public static PlayerRun WithSpacedPrefs(string p_lines) => WithPrefs(p_lines.Replace(' ', '\t'));

	/// the commands that open the Play window and step its level selection p_steps entries to the right, then click the
	/// selected entry (the right arrow's number changes with what the selection shows, so it is looked up at each step)
	public static string SelectLevelEntry(Func<PlayerRun> p_newPlayer, int p_steps)
	{
		string commands = "frames 100\nclick Play\nclick v3_btn_accept\nframes 50\n";
		for (int i = 0; i < p_steps; i++)
		{
			// Each step starts a whole new player to find the arrow's current number, so p_steps
			// steps cost p_steps extra runs. The number is the first word of the last line showing
			// the right arrow.
			commands += "click " + p_newPlayer().Run(commands + "show").Split('\n').Last(l => l.Contains("style=v3_btn_right")).Split(' ')[0] + "\nframes 30\n";
		}
		return commands + "click none\n";
	}

	/// what each `show` printed, in order
	public static string[] Shows(string p_output)
	{
		// The text before the first show is dropped, and each part is cut at the next echoed
		// command.
		return p_output.Split("> show\n").Skip(1).Select(s => s.Split("\n> ")[0]).ToArray();
	}
}
