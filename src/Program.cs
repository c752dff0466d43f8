//// TaltaDex — Computer ID helper (C#) : entry point ////
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace TaltaDex.ComputerIdTool
{
    /// <summary>
    /// Computes the id once, then either prints it to a console or shows it in the window.
    /// </summary>
    internal static class Program
    {
        [DllImport("kernel32.dll")]
        private static extern bool AttachConsole(int dwProcessId);

        [STAThread]
        private static int Main(string[] args)
        {
            string id = ComputerId.GetDisplay();
            bool print = false;
            // Any of --print, /print or -print, in any case and any position, selects console
            // output; other arguments are ignored.
            foreach (string a in args)
            {
                if (String.Equals(a, "--print", StringComparison.OrdinalIgnoreCase) ||
                    String.Equals(a, "/print", StringComparison.OrdinalIgnoreCase) ||
                    String.Equals(a, "-print", StringComparison.OrdinalIgnoreCase))
                    print = true;
            }
            if (print)
            {
                // Output goes to the console of the process that started this one, if it has one.
                AttachParentConsole();
                Console.WriteLine(id);
                return 0;
            }
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm(id));
            return 0;
        }

        private static void AttachParentConsole()
        {
            // -1 asks to attach to the parent process's console; a failure is ignored.
            try { AttachConsole(-1); } catch { }
        }
    }
}
