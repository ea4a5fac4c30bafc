using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using HarmonyLib;

namespace Program.Tests
{
    /// <summary>
    /// The add-on's catch blocks show System.Windows.Forms message boxes, which would wait for a user under Xvfb.
    /// In tests they are recorded and answered OK, so a failure shows in the test instead of hanging the run.
    /// </summary>
    public static class WinFormsMessageBoxes
    {
        private static readonly object gate = new object();
        private static bool installed;
        public static readonly List<string> Shown = new List<string>();

        public static void Install()
        {
            lock (gate)
            {
                // Patching twice would run Record twice per box.
                if (installed) return;
                installed = true;
                var harmony = new Harmony("program.tests.messagebox");
                var prefix = new HarmonyMethod(typeof(WinFormsMessageBoxes).GetMethod(nameof(Record)));
                // Only overloads with a parameter named text are patched, because Harmony binds
                // Record's text argument by that name.
                foreach (var show in typeof(MessageBox).GetMethods().Where(m => m.Name == "Show" && m.GetParameters().Any(p => p.Name == "text")))
                    harmony.Patch(show, prefix: prefix);
            }
        }

        public static bool Record(string text, ref DialogResult __result)
        {
            // Show may be called from any thread.
            lock (Shown) Shown.Add(text);
            System.Console.WriteLine("[winforms msgbox] " + text);
            __result = DialogResult.OK;
            // Returning false makes Harmony skip the original Show, so no dialog ever opens.
            return false;
        }
    }
}
