using System;
using System.IO;
using System.Diagnostics;
using System.Threading;

namespace ConsoleApplication1
{
    class Program
    {
        private static readonly string startupdirpath = startupdir();
        private static readonly string directoryserperator = "" + Path.DirectorySeparatorChar;

        private static String startupdir()
        {
            String pathtocode = System.Reflection.Assembly.GetExecutingAssembly().CodeBase;
            String actualPath = new Uri(pathtocode).LocalPath;
            String serperator = "" + Path.DirectorySeparatorChar;
            String replacedpath = actualPath.Replace("/", serperator);
            return Path.GetDirectoryName(replacedpath);
        }

        static void Main(string[] args)
        {
            // Registered first so any later exception, such as a missing update file, is logged
            // and exits 1.
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(UnhandledExceptionTrapper);
            Console.Title = "taldevexStore Update-Patcher";//gets maybe shown in an error dialog
            Console.WriteLine("Patching now...");

            //kill old taldevexStore process, if still alive
            String pidFile = startupdirpath + directoryserperator + "mhst.pid";
            try
            {
                // A missing or unparsable pid file or a process that is gone is ignored.
                int pidOfOldProcess = Int32.Parse(File.ReadAllText(pidFile));
                File.Delete(pidFile);
                //kill  old process (if still running)
                Process oldProcess = Process.GetProcessById(pidOfOldProcess);
                // Kill does not wait for the exit, hence the pause below before the jar is
                // replaced.
                oldProcess.Kill();
            }
            catch (Exception) {
                //Process not running anymore
            }

            //Wait some time till Java has exited...
            System.Threading.Thread.Sleep(1500);

            //Copy new update patch over exsiting one

            String jarFile = startupdirpath + directoryserperator + "taldevexstore.jar";
            String jarFileUpdate = startupdirpath + directoryserperator + "taldevexstore.update";

            // File.Move throws if the target exists, so the old jar goes first; Delete does not
            // fail on a missing jar.
            File.Delete(jarFile);
            File.Move(jarFileUpdate, jarFile);
            //start taldevexstore by calling the internal jre
            Process newTaldevexStoreProcess = new Process();
            // The relative jar name is resolved against the working directory set below.
            newTaldevexStoreProcess.StartInfo.Arguments = "-jar taldevexstore.jar";
            newTaldevexStoreProcess.StartInfo.WorkingDirectory = startupdirpath;
            newTaldevexStoreProcess.StartInfo.FileName = startupdirpath + directoryserperator + "jre" + directoryserperator + "bin" + directoryserperator + "javaw.exe";
            // Not waited for; the patcher ends right after starting it.
            newTaldevexStoreProcess.Start();
        }

        /// <summary>
        /// write any unhandled exceptions to updatepatch.debug.log
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void UnhandledExceptionTrapper(object sender, UnhandledExceptionEventArgs e)
        {
            String debugFilePath = startupdirpath + directoryserperator + "updatepatch.debug.log";
            File.AppendAllText(debugFilePath, e.ExceptionObject.ToString() + "\n");
            Environment.Exit(1);
        }
    }
}
