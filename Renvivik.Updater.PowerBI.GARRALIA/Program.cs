/*
 * Passes the command-line arguments to a new PowerBIUpdater and returns its awaited result as the
 * exit code.
 */
using System;
using System.Threading.Tasks;

namespace Renvivik.Updater.PowerBI.GARRALIA
{
    class Program
    {
        static async Task<int> Main(string[] args)
        {
            var powerBiRunner = new PowerBIUpdater();
            return await powerBiRunner.Run(args);
        }
    }
}
