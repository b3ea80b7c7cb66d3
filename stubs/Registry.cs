// Stands in for the Windows registry, which Linux lacks. HKEY_CLASSES_ROOT is kept under $HOME/.registry/HKEY_CLASSES_ROOT:
// a key is a folder (`\` in a name nests folders), a value is a file in its key's folder holding its text ("@" for the default value).
using System;
using System.IO;

namespace Microsoft.Win32
{
    public static class Registry
    {
        public static readonly RegistryKey ClassesRoot = new RegistryKey(Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".registry", "HKEY_CLASSES_ROOT"));
    }

    public class RegistryKey
    {
        private readonly string folder;

        internal RegistryKey(string folder)
        {
            this.folder = folder;
        }

        private string FolderOf(string name) => Path.Combine(folder, name.Replace('\\', Path.DirectorySeparatorChar));

        /// <summary>
        /// writable is ignored here; the real RegistryKey opens read-only when it is false.
        /// </summary>
        public RegistryKey OpenSubKey(string name, bool writable) => Directory.Exists(FolderOf(name)) ? new RegistryKey(FolderOf(name)) : null;

        public RegistryKey CreateSubKey(string name) => new RegistryKey(Directory.CreateDirectory(FolderOf(name)).FullName);

        public void SetValue(string name, object value) => File.WriteAllText(Path.Combine(folder, name == "" ? "@" : name), value.ToString());

        public void DeleteSubKeyTree(string name) => Directory.Delete(FolderOf(name), true);

        public void Close()
        {
        }
    }
}
