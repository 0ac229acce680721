/*
 * Entry point that passes command-line arguments straight to PersonalClient2.App.Main.
 */
namespace Galvirel.Applications.PowerBlog.PersonalClient.StartupApp
{
    using System;
    public class App
    {
        /// <summary>
        /// Runs the main thread in a single-threaded COM apartment.
        /// </summary>
        [STAThread]
        static void Main(string[] args) =>
            PersonalClient2.App.Main(args);
    }
}
