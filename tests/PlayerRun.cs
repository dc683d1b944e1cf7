using System;
using System.Diagnostics;
using System.IO;

/// <summary>Starts the player (stubs/Player) in its own process with a fresh data folder, types the commands, returns what it printed.</summary>
public static class PlayerRun
{
    /// <summary>overlay: a folder under tests/data whose answer files the game server stand-in uses before its own.</summary>
    public static string Run(string commands, string dataDir = null, string overlay = null)
    {
        dataDir ??= NewDataDir();
        var psi = new ProcessStartInfo("dotnet", "exec \"" + Path.Combine(AppContext.BaseDirectory, "Player.dll") + "\"")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            StandardOutputEncoding = System.Text.Encoding.UTF8,
            WorkingDirectory = AppContext.BaseDirectory,
        };
        psi.Environment["UNITY_DATA"] = dataDir;
        if (overlay != null) psi.Environment["GAME_SERVER_OVERLAY"] = Path.Combine(AppContext.BaseDirectory, "data", overlay);
        using var p = Process.Start(psi);
        var err = p.StandardError.ReadToEndAsync();
        var output = p.StandardOutput.ReadToEndAsync();
        p.StandardInput.Write(commands.Replace("\r", ""));
        p.StandardInput.Close();
        if (!p.WaitForExit(120_000)) { p.Kill(true); throw new TimeoutException(output.Result); }
        return output.Result + err.Result;
    }

    /// <summary>A fresh data folder, for a test that reads what the run saved.</summary>
    public static string NewDataDir() { return Path.Combine(Path.GetTempPath(), "player-" + Guid.NewGuid().ToString("N")); }

    /// <summary>The lines a login from the start types: the boot, the notice closed (the server list picks a server), then account and password, then the login button.</summary>
    public const string Login = "wait 60\ncall Window/login/GG GongGao.close\nwait 10\ntype Window/login/uname tester\ntype Window/login/pwd secret\ncall Window/login Login.LoginGo\nwait 30\n";

    /// <summary>The main window's map button: the region map; then the first map's level panel, as its land button opens it.</summary>
    public const string OpenMaps = "click Window/ScenceWinowMain/itemScroll/maps\nwait 10\n";
    public const string OpenAdventure = OpenMaps + "call Window/Adventure Adventure.openLevel 1\nwait 10\n";

    /// <summary>The bag, the scene's closed panel, as a main-window button opens it.</summary>
    public const string OpenBag = "call MainCameraUM/showGmScritp ShowGameObject.showGM Window/dialog/backpacks\nwait 5\n";
}
