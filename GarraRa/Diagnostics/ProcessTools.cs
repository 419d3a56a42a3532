using System.IO;
using System.Text;
using System.Diagnostics;
using GarraRa.IO;

namespace GarraRa.Diagnostics
{
    /// <summary>
    /// Hilfsroutinen für Process
    /// </summary>
    public static class ProcessTools
    {
        /// <summary>
        /// Startet den angegebenen Process im Hintergrund und wartet auf das Ende des
        /// Prozesses. Die Ausgaben werden ins log geschrieben.
        /// 
        /// @returns Rückgabe-Wert des Programms (muss nicht 0 sein)
        /// </summary>
        public static int ExecuteCommandLineProcess(ILog log, Process p)
        {
            int returnValue = -1;
            log.WriteLine("> " + p.StartInfo.FileName + " " + p.StartInfo.Arguments);

            p.StartInfo.UseShellExecute = false;
            p.StartInfo.RedirectStandardOutput = true;
            p.StartInfo.RedirectStandardError = true;
            p.StartInfo.CreateNoWindow = true;
            p.StartInfo.StandardOutputEncoding = System.Text.Encoding.UTF8;

            p.Start();
            try {
                var errorText = p.StandardError.ReadToEndAsync();
                StreamReader reader = p.StandardOutput;
                while (true) {
                    string line = reader.ReadLine();
                    if (line == null)
                        break;
                    log.WriteLine(line);
                }
                log.WriteLine(errorText.Result);
                p.WaitForExit();
                returnValue = p.ExitCode;
                log.WriteLine("");
            } finally {
                if (!p.HasExited) {
                    p.Kill();
                }
            }
            return returnValue;
        }
    }
}
