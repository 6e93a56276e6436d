/*
 * Entry point that runs one ApplicationUpdater with the command-line arguments and returns Run's
 * result as the process exit code.
 */
using System.Threading.Tasks;
using Renvivik.Utilities.GARRALIA;

namespace Renvivik.Updater.Application.GARRALIA
{
    internal class Program
    {

      private static async Task<int> Main(string[] args)
                    {
                        var appRunner = new ApplicationUpdater();
                        return await appRunner.Run(args);
                    }

    }
}
