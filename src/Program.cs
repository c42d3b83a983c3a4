using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Diag = System.Diagnostics;
using ComponentModel = System.ComponentModel;
using Reflection = System.Reflection;

namespace UniversalStarterCmd
{
    class Program
    {
        static int Main(string[] args)
        {
            // The file name of the process we want to run, with the correct 32/64 bit suffix
            string filename = Reflection.Assembly.GetExecutingAssembly().CodeBase;
            filename = filename.Remove(0, 8); // file:///
            filename = filename.ToLower();

            // Pick correct 32/64 bit Native module
            if (Environment.Is64BitProcess)
            {
                filename = Regex.Replace(filename, @"\.exe$", "x64.exe");
            }
            else
            {
                filename = Regex.Replace(filename, @"\.exe$", "x86.exe");
            }
                
            // Forward the args and capture our exit code
            Diag.Process process = new Diag.Process();

            process.StartInfo.WorkingDirectory = Path.GetDirectoryName(filename);
            process.StartInfo.FileName = filename;
            StringBuilder argBuilder = new StringBuilder();
            
            for (int i = 0; i <= args.GetUpperBound(0); i++)
            {
                if (i > 0)
                {
                    argBuilder.Append(" \"");
                }
                else
                {
                    argBuilder.Append("\""); // First argument with unnecessary space causes wierdness
                }

                // Escape embedded quotes and trailing backslashes so each argument arrives intact
                string arg = Regex.Replace(args[i], @"(\\*)""", @"$1$1\""");
                // Trailing backslashes are doubled because the closing quote appended next would
                // otherwise be escaped by them, so c:\dir\ becomes c:\dir\\.
                arg = Regex.Replace(arg, @"(\\+)$", @"$1$1");
                argBuilder.Append(arg);
                argBuilder.Append("\"");
            }
            process.StartInfo.Arguments = argBuilder.ToString();
            // Shell execution must be off for the child to share this console.
            process.StartInfo.UseShellExecute = false;

            try
            {
                if (process.Start())
                {
                    process.WaitForExit();
                    // The child's exit code becomes this launcher's exit code.
                    return process.ExitCode;
                }

                return -1;
            }
            catch (ComponentModel.Win32Exception)
            {
                return -1;
            }
            catch (SystemException)
            {
                return -1;
            }
        }
    }
}
