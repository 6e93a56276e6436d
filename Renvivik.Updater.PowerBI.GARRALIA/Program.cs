using System;
using System.Threading.Tasks;

namespace Renvivik.Updater.PowerBI.GARRALIA
{
    class Program
    {
        static async Task<int> Main(string[] args)
        {
            var powerBiRunner = new PowerBIUpdater();
            var result = await powerBiRunner.Run(args);
           
            return result;
        }
    }
}
