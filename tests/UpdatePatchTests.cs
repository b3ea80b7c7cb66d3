/*
 * Tests the updatepatch program: with a pending update it ends the process named in mhst.pid,
 * swaps the jar and starts the store; without one it logs the error and exits 1.
 */
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

public class UpdatePatchTests
{
    [Fact]
    public void UpdateKillsOldStoreReplacesJarAndStartsStore()
    {
        var store = new InstallFolder("updatepatch");
        using Process oldStore = Process.Start("sleep", "60");
        // A long sleep plays the running old store, and its pid is the one the update must end.
        File.WriteAllText(store.PathOf("mhst.pid"), oldStore.Id.ToString());
        File.WriteAllText(store.PathOf("taldevexstore.jar"), "old");
        File.WriteAllText(store.PathOf("taldevexstore.update"), "new");

        Assert.Equal(0, store.Run());

        Assert.True(oldStore.WaitForExit(5000));
        Assert.False(File.Exists(store.PathOf("mhst.pid")));
        Assert.False(File.Exists(store.PathOf("taldevexstore.update")));
        Assert.Equal("new", File.ReadAllText(store.PathOf("taldevexstore.jar")));
        string log = store.PathOf("javaw.log");
        // The log may appear after Run returns, so this waits up to 50 × 100 ms = 5 s for it to be
        // non-empty.
        for (int i = 0; i < 50 && !(File.Exists(log) && File.ReadAllText(log) != ""); i++)
            Thread.Sleep(100);
        Assert.Equal("-jar taldevexstore.jar\n", File.ReadAllText(log));
    }

    [Fact]
    public void MissingUpdateIsLoggedAndExitsOne()
    {
        var store = new InstallFolder("updatepatch");

        Assert.Equal(1, store.Run());

        Assert.Contains("FileNotFoundException", File.ReadAllText(store.PathOf("updatepatch.debug.log")));
    }
}
