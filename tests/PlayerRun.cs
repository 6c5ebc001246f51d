using System;
using System.Diagnostics;
using System.IO;

/// Runs the player (stubs/Player) as the user does: a data folder, commands on standard input, the printed answers back.
public sealed class PlayerRun
{
	public string DataPath { get; }

	public PlayerRun(string p_dataPath = null)
	{
		DataPath = p_dataPath ?? Directory.CreateTempSubdirectory("msvr").FullName;
	}

	public string Run(string p_commands, string p_serverUrl = null)
	{
		ProcessStartInfo info = new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "Player.dll")}\" --data \"{DataPath}\"")
		{
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false
		};
		info.Environment["GAME_SERVER_URL"] = p_serverUrl ?? string.Empty;
		using Process process = Process.Start(info);
		var error = process.StandardError.ReadToEndAsync();
		process.StandardInput.Write(p_commands.Replace("\r", string.Empty) + "\nquit\n");
		process.StandardInput.Close();
		string output = process.StandardOutput.ReadToEnd();
		if (!process.WaitForExit(180000)) { process.Kill(true); }
		return output + error.Result;
	}

	public string PlayerPrefs => File.ReadAllText(Path.Combine(DataPath, "PlayerPrefs.txt"));
}
