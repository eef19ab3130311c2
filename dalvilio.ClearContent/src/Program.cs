/*
 * Clears player data by loading player settings, waiting until none of the listed processes runs,
 * emptying three configured directories, then launching the starter executable. All work happens
 * in the constructor, where ReadConfig must come before FillList, because FillList reads the
 * loaded settings into the two lists that ProcessRunning and DeletePaths use.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using dalvilio.IOEx.Files;
using dalvilio.Settings.Configuration;
using dalvilio.SystemEx;

namespace dalvilio.ClearContent
{
    class Program
    {
        static void Main(string[] args)
        {


            new Program();
        }
        List<string> pathsToDelete = new List<string>();
        List<string> processToWaitFor = new List<string>();

        public Program()
        {
            Console.WriteLine("Reading config..");
            ReadConfig();
            Console.WriteLine("Gathering information..");
            FillList();
            Console.Write("Waiting for player");
            // Polls once per second, printing a dot each time, with no timeout, so it blocks for
            // as long as any listed process keeps running.
            while (ProcessRunning())
                WaitOneSecond();
            Console.WriteLine();
            Console.WriteLine("Delete paths..");
            DeletePaths();
            Console.Write("Restarting");
            Process.Start("dalvilio.Player.Starter.exe");
            // Keeps polling with no limit until the started process is reported running.
            while (!SystemCommands.CheckProcessRunning("dalvilio.Player.Starter"))
            {
                WaitOneSecond();
            }
        }

        private void WaitOneSecond()
        {
            Console.Write(".");
            Thread.Sleep(1000);
        }


        /// <summary>
        /// Returns at the first running name, and with an empty list it returns false, so the wait
        /// loop ends at once.
        /// </summary>
        private bool ProcessRunning()
        {
            foreach (string name in processToWaitFor)
                if (SystemCommands.CheckProcessRunning(name))
                    return true;
            return false;
        }
        private void ReadConfig()
        {
            try
            {
                Config<PlayerConfig>.Settings.Load(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "dalvilio"));
            }
            catch (Exception ex)
            {
                // A load failure is only printed, so FillList still reads whatever the settings
                // object holds.
                Console.WriteLine(ex.Message);
            }
        }
        private void FillList()
        {
            // The paths are copied from the settings ReadConfig has loaded.
            pathsToDelete.Add(Config<PlayerConfig>.Settings.PlayerSettings.CefRoot);
            pathsToDelete.Add(Config<PlayerConfig>.Settings.PlayerSettings.ContentRoot);
            pathsToDelete.Add(Config<PlayerConfig>.Settings.PlayerSettings.PlaylistRoot);

            processToWaitFor.Add("dalvilio.Player.Datamanagement.exe");
            processToWaitFor.Add("dalvilio.webshot.exe");
            processToWaitFor.Add("dalvilio.Player.Starter.exe");

        }
        private void DeletePaths()
        {
            // Each path has its own try, so one failing path does not stop the remaining ones.
            foreach (string path in pathsToDelete)
            {
                try
                {
                    Console.WriteLine("Deleting " + path);
                    dalvilio.IOEx.Files.Directory.Delete(path, true);
                    // Recreating the directory after the recursive delete leaves it present but
                    // empty. If Delete throws, this line is skipped for that path.
                    dalvilio.IOEx.Files.Directory.CreateDirectory(path);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }
        }
    }
}
