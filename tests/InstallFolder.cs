using System;
using System.Diagnostics;
using System.IO;

// A temporary install folder of the store: a copy of one program and of stubs/jre. Its path has a space in it, as "Program Files" does.
class InstallFolder
{
    /// <summary>
    /// The space in the prefix checks that written commands quote their paths.
    /// </summary>
    public readonly string Dir = Directory.CreateTempSubdirectory("taldevex store ").FullName;
    public readonly string Home = Directory.CreateTempSubdirectory().FullName;
    private readonly string program;

    public InstallFolder(string program)
    {
        this.program = program;
        foreach (string file in new[] { program + ".dll", program + ".runtimeconfig.json" })
            File.Copy(Path.Combine(AppContext.BaseDirectory, file), PathOf(file));
        string root = AppContext.BaseDirectory;
        // Climb from the build output to the folder holding stubs; trimming '/' makes each step go
        // up.
        while (!Directory.Exists(Path.Combine(root, "stubs")))
            root = Path.GetDirectoryName(root.TrimEnd('/'));
        Directory.CreateDirectory(PathOf("jre/bin"));
        foreach (string exe in new[] { "jre/bin/java.exe", "jre/bin/javaw.exe" })
            File.Copy(Path.Combine(root, "stubs", exe), PathOf(exe));
    }

    public string PathOf(string name) => Path.Combine(Dir, name);

    // Runs the program as the store's setup or the store does: `dotnet <program>.dll <args>` in this folder, with HOME at Home.
    public int Run(string args = "")
    {
        var info = new ProcessStartInfo("dotnet", program + ".dll " + args) { WorkingDirectory = Dir };
        // The stub registry follows the user profile, i.e. HOME, so each run writes under Home.
        info.Environment["HOME"] = Home;
        using Process process = Process.Start(info);
        process.WaitForExit();
        return process.ExitCode;
    }
}
