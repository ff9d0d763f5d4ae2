// Stand-in for the main program IGalnoMex.exe, which is not part of this code. UnZiper closes
// and restarts it; this one only records that it was started.
using System;
using System.IO;

namespace IGalnoMex
{
    public class Program
    {
        private static void Main(string[] args)
        {
            // The folder of the exe itself: under Mono a path started as "Update\IGalnoMex.exe" makes
            // the application base the folder above.
            string folder = Path.GetDirectoryName(Path.GetFullPath(typeof(Program).Assembly.Location));
            string log = Path.Combine(folder, "IGalnoMex.log");
            File.AppendAllText(log, string.Format("{0:yyyy-MM-dd HH:mm:ss} {1}{2}", DateTime.Now, string.Join(" ", args), Environment.NewLine));
        }
    }
}
