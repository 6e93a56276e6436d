// STAND-IN for Renvivik.SynProductsDeploymentScripts.exe, the deployment-scripts program a real package
// carries in bindeploy/. It runs no scripts: it says what it was given and exits 0. Both argument forms:
//   --productName "n" --productPath "p" --sqlUserName "u" --sqlUserPassword "w"   (with bindeploy/.newArgsFormat)
//   "productPath" "productName"
// The password is shown as its SHA-256, never as itself.
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Renvivik.Stubs.DeploymentScripts
{
    internal class Program
    {
        private static int Main(string[] args)
        {
            var shown = args.Select((arg, i) => i > 0 && args[i - 1] == "--sqlUserPassword"
                ? "sha256:" + string.Concat(SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(arg)).Select(b => b.ToString("x2")))
                : arg);
            Console.WriteLine(args.FirstOrDefault() == "--productName"
                ? "Deployment scripts (new arguments format): " + string.Join(" ", shown)
                : $"Deployment scripts: product path {args.ElementAtOrDefault(0)}, product {args.ElementAtOrDefault(1)}");
            return 0;
        }
    }
}
