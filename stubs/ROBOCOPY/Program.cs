// STAND-IN for Windows' ROBOCOPY.EXE, which these machines lack: ROBOCOPY "source" "destination" /E ...
// copies the source tree into the destination (every file, as /E /is /it do) and answers with robocopy's
// exit codes: 0 nothing copied, 1 files copied, 16 a serious error such as a missing source.
using System;
using System.IO;

namespace Renvivik.Stubs.RoboCopy
{
    internal class Program
    {
        private static int CopyTree(string source, string destination)
        {
            Directory.CreateDirectory(destination);
            var copied = 0;
            foreach (var file in Directory.GetFiles(source))
            {
                File.Copy(file, Path.Combine(destination, Path.GetFileName(file)), true);
                copied++;
            }
            foreach (var folder in Directory.GetDirectories(source))
            {
                copied += CopyTree(folder, Path.Combine(destination, Path.GetFileName(folder)));
            }
            return copied;
        }

        private static int Main(string[] args)
        {
            try
            {
                var copied = CopyTree(args[0].TrimEnd('\\'), args[1].TrimEnd('\\'));
                Console.WriteLine($"{copied} files copied from {args[0]} to {args[1]}");
                return copied > 0 ? 1 : 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine("ERROR: " + ex.Message);
                return 16;
            }
        }
    }
}
