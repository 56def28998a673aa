// Plain stand-in for the CSCS script interpreter (CSCS_lib), which no package registry serves.
// It knows no script language: each line of a script is a program with its arguments.
using System;
using System.Diagnostics;

namespace CSCS_lib
{
    public class Interpreter
    {
        public static Interpreter Instance { get; } = new Interpreter();

        /// <summary>
        /// Set while a script runs; setting it to false stops the script.
        /// </summary>
        public bool Working { get; set; }

        /// <summary>
        /// Runs each non-empty line that is not a // comment as a program followed by its
        /// arguments, one after another, and stops (ending the running program) once Working is
        /// false.
        /// </summary>
        public void Process(string script)
        {
            foreach (string raw in script.Split('\n'))
            {
                string line = raw.Trim();
                if (!Working)
                    return;
                if (line.Length == 0 || line.StartsWith("//"))
                    continue;
                int space = line.IndexOf(' ');
                ProcessStartInfo info = space < 0 ? new ProcessStartInfo(line) : new ProcessStartInfo(line.Substring(0, space), line.Substring(space + 1));
                info.UseShellExecute = false;
                using (System.Diagnostics.Process program = System.Diagnostics.Process.Start(info))
                {
                    while (!program.WaitForExit(200))
                    {
                        if (!Working)
                        {
                            program.Kill();
                            return;
                        }
                    }
                }
            }
        }
    }
}
