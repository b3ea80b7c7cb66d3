/*
 * Tests the protocolinstaller program's /install and /uninstall runs by reading back the files the
 * file-based registry writes under the run's HOME.
 */
using System.IO;
using Xunit;

public class ProtocolInstallerTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own temporary folders.
    /// </summary>
    private readonly InstallFolder store = new InstallFolder("protocolinstaller");
    private readonly string mhst;

    public ProtocolInstallerTests()
    {
        // An empty jar is enough for install to find it; the theory deletes it to check the exit
        // code for its absence.
        File.WriteAllText(store.PathOf("taldevexstore.jar"), "");
        mhst = Path.Combine(store.Home, ".registry/HKEY_CLASSES_ROOT/mhst");
    }

    /// <summary>
    /// Reads the command key's default value, kept in the file named @.
    /// </summary>
    private string Command => File.ReadAllText(Path.Combine(mhst, "shell/open/command/@"));
    /// <summary>
    /// Both paths are quoted because Dir contains a space.
    /// </summary>
    private string StoreCommand => $"\"{store.Dir}/jre/bin/javaw.exe\" -jar \"{store.Dir}/taldevexstore.jar\" /url:%1";

    [Fact]
    public void InstallRegistersMhstToOpenTheStore()
    {
        Assert.Equal(0, store.Run("/install"));

        Assert.Equal("URL: mhst Protocol", File.ReadAllText(Path.Combine(mhst, "@")));
        Assert.Equal("", File.ReadAllText(Path.Combine(mhst, "URL Protocol")));
        Assert.Equal(StoreCommand, Command);
    }

    [Fact]
    public void ReinstallAfterTheStoreMovedPointsMhstAtItsNewFolder()
    {
        Directory.CreateDirectory(Path.Combine(mhst, "shell/open/command"));
        // An earlier registration pointing at another folder, which install must overwrite.
        File.WriteAllText(Path.Combine(mhst, "shell/open/command/@"), "\"/old/jre/bin/javaw.exe\" -jar \"/old/taldevexstore.jar\" /url:%1");

        Assert.Equal(0, store.Run("/install"));

        Assert.Equal(StoreCommand, Command);
    }

    [Theory]
    [InlineData("jre/bin/java.exe")]
    [InlineData("taldevexstore.jar")]
    public void InstallWithoutJreOrJarExitsThreeAndRegistersNothing(string missing)
    {
        File.Delete(store.PathOf(missing));

        Assert.Equal(3, store.Run("/install"));

        Assert.False(Directory.Exists(mhst));
    }

    [Fact]
    public void UninstallRemovesMhstAndSucceedsWhenNothingIsRegistered()
    {
        // Uninstall with nothing registered must still return 0.
        Assert.Equal(0, store.Run("/uninstall"));
        Assert.Equal(0, store.Run("/install"));

        Assert.Equal(0, store.Run("/uninstall"));

        Assert.False(Directory.Exists(mhst));
    }
}
