// STAND-IN for Renvivik.Application.DatabasePatcherConsoleApplication.exe, the database patcher that real
// packages carry. These machines have no SQL Server, so it patches nothing: it takes the patcher's arguments
// (/SERVERNAME= /DBNAMES= /LOGINTRUSTEDAUTH=Y or /LOGINUSERNAME= /LOGINPASSWORD=, ...), writes what it was asked
// to do to PatchLog/<timestamp>/DatabasePatcher.log in its working folder and on standard output, and exits 0.
// The password is shown as its SHA-256, never as itself.
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Renvivik.Stubs.DatabasePatcher
{
    internal class Program
    {
        private static int Main(string[] args)
        {
            const string password = "/LOGINPASSWORD=";
            var shown = args.Select(arg => arg.StartsWith(password, StringComparison.OrdinalIgnoreCase)
                ? password + "sha256:" + string.Concat(SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(arg.Substring(password.Length))).Select(b => b.ToString("x2")))
                : arg);
            var text = "Database patcher asked to patch: " + string.Join(" ", shown);
            var logFolder = Path.Combine(Directory.GetCurrentDirectory(), "PatchLog", DateTime.Now.ToString("yyyyMMddHHmmssfff"));
            Directory.CreateDirectory(logFolder);
            File.WriteAllText(Path.Combine(logFolder, "DatabasePatcher.log"), text + Environment.NewLine);
            Console.WriteLine(text);
            return 0;
        }
    }
}
