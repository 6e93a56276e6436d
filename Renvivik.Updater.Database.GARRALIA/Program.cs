/*
 * Runs a DatabaseUpdater on the command-line arguments.
 */
using System;
using System.Threading.Tasks;

namespace Renvivik.Updater.Database.GARRALIA
{
    class Program
    {
        private static async Task<int> Main(string[] args)
        {
            var dbRunner = new DatabaseUpdater();
            // The awaited integer from Run becomes the process exit code.
            return await dbRunner.Run(args);
        }
    }
}
