/*
 * Registers or removes a Windows URL protocol handler for the scheme in UrlProtocol, driven by
 * /install and /uninstall arguments taken in the order given. Install requires java.exe under a
 * jre folder and the jar file, both beside the executable, and exits with code 3 if either is
 * missing. It then writes the scheme key under HKEY_CLASSES_ROOT, with a shell\open\command that
 * runs javaw.exe on the jar and passes the URL. Uninstall deletes that key tree. Under Mono the
 * program exits with code 2 before touching any argument.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Principal;
using Microsoft.Win32;

namespace protocolinstaller {
    class Program {

        /// <summary>
        /// Mono is detected by the presence of the Mono.Runtime type, and that lookup runs only
        /// once, on first use.
        /// </summary>
        private static readonly Lazy<bool> IsRunningOnMonoValue = new Lazy<bool>(() => Type.GetType("Mono.Runtime") != null);
        public static bool IsRunningOnMono() {
            return IsRunningOnMonoValue.Value;
        }
        
        public const string UrlProtocol = "mhst";

        /// <summary>
        /// Set once at type initialization, so the install paths depend on the executable's folder,
        /// not the current working directory.
        /// </summary>
        private static readonly string startupdirpath = startupdir();

        private static bool IsUserAnAdmin()
        {
                return true;
        }

        private static string startupdir()
        {
            string codeBase = Assembly.GetExecutingAssembly().CodeBase;
            string filePath = new Uri(codeBase).LocalPath;
            string s = filePath.Replace("/", Path.DirectorySeparatorChar.ToString());
            return Path.GetDirectoryName(s);
        }



        static void Main(string[] args)
        {
            if (IsRunningOnMono())
            {
                Console.WriteLine("This installer doesn't work for Mono");
                System.Environment.Exit(2);
            }
            // Matching is by prefix, and both actions can run in one call, so "/uninstall
            // /install" clears the key and then writes it again.
            foreach (string arg in args)
            {
                if (arg.StartsWith("/install"))
                {
                    RegisterUrlProtocol();
                }
                if (arg.StartsWith("/uninstall"))
                {
                    UnRegisterUrlProtocol();
                }
            }

        }

        public static void UnRegisterUrlProtocol()
        {
            try
            {
                // Deleting a tree that does not exist throws, and that exception is swallowed, so
                // uninstall reports exit code 0 either way.
                Registry.ClassesRoot.OpenSubKey("", true).DeleteSubKeyTree(UrlProtocol);
            }
            catch (Exception)
            {
            }
            Environment.ExitCode = 0;
        }
        public static void RegisterUrlProtocol()
        {
            Console.WriteLine("Searching JRE...");
            string jredir = startupdirpath + Path.DirectorySeparatorChar + "jre";
            string jarfile = startupdirpath + Path.DirectorySeparatorChar + "taldevexstore.jar";
            Console.WriteLine("JRE: Directory is " + jredir);
            if (File.Exists( jredir + Path.DirectorySeparatorChar + "bin" + Path.DirectorySeparatorChar + "java.exe"))
            {
                Console.WriteLine("JRE: java.exe found");
            }
            else
            {
                System.Environment.Exit(3);
            }
            if (File.Exists(jredir + Path.DirectorySeparatorChar + "bin" + Path.DirectorySeparatorChar + "javaw.exe"))
            {
                Console.WriteLine("JRE: javaw.exe found");
            }

            if (File.Exists(jarfile))
            {
                Console.WriteLine("JAR found!");
            }
            else
            {
                System.Environment.Exit(3);
            }
            

            // An existing key keeps its description and flag values, and only the open command
            // below is rewritten.
            RegistryKey Key = Registry.ClassesRoot.OpenSubKey(UrlProtocol, true);

                if (Key == null)
                {
	                Key = Registry.ClassesRoot.CreateSubKey(UrlProtocol);
		            Key.SetValue("", "URL: " + UrlProtocol + " Protocol");
		            // Windows treats a key as a URL scheme only when it has this empty "URL
		            // Protocol" value.
		            Key.SetValue("URL Protocol", "");
	            }
	            Key = Key.CreateSubKey(@"shell\open\command");
	            Key.SetValue("", "\"" + jredir + Path.DirectorySeparatorChar + "bin" + Path.DirectorySeparatorChar + "javaw.exe" + "\" -jar \"" + jarfile + "\" /url:%1");


            if (Key != null)
                Key.Close();

            Environment.ExitCode = 0;
        }
    }
}
