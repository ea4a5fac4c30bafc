// Stand-in for SAP Business One's client / UI API (SAPbouiCOM): the one client of the process, what it prints,
// its console (the user's actions read from standard input when SAP started the program) and the add-on's own
// Windows dialogs and message boxes answered from it.
using System;
using System.Collections.Generic;
using System.Threading;

namespace SAPbouiCOM
{
    internal static class Client
    {
        static readonly object gate = new object();
        static bool consoleStarted;

        internal static Application App;
        internal static string DbPath;
        internal static readonly Queue<int> Answers = new Queue<int>();
        internal static readonly Queue<string> Dialogs = new Queue<string>();
        /// <summary>Set once the console has read past the answer lines that precede the first action (or when there is no console).</summary>
        internal static readonly ManualResetEvent LeadingAnswersRead = new ManualResetEvent(true);
        internal static readonly List<string> Log = new List<string>();
        internal static string LastError;

        /// <summary>The first Connect starts the client on the company database file; later ones attach to it.</summary>
        internal static void Connect(string connectionString)
        {
            lock (gate)
            {
                if (App != null) return;
                if (string.IsNullOrEmpty(connectionString)) throw new System.Runtime.InteropServices.COMException("Connection string is empty");
                SAPbobsCOM.ComRelease.Install();
                FileDialogs.Install();
                AddOnThreads.Install();
                DbPath = connectionString;
                var company = Db.Company;            // opens (and initialises) the company database file
                App = new Application(connectionString);
                SystemForms.Install(App);
                var args = Environment.GetCommandLineArgs();
                if (!consoleStarted && args.Length > 1 && args[1] == connectionString)
                {
                    consoleStarted = true;
                    ConsoleLoop.Start(SynchronizationContext.Current);
                }
            }
        }

        internal static void Reset()
        {
            AddOnThreads.WaitAll();
            lock (gate)
            {
                if (App != null) App.DropHandlers();
                App = null;
                Db.Close();
                DbPath = null;
                lock (Answers) Answers.Clear();
                lock (Dialogs) Dialogs.Clear();
                LastError = null;
                lock (Log) Log.Clear();
            }
        }

        /// <summary>
        /// SAP's client does one thing at a time: a menu an add-on's thread activates runs to its end (its forms and their
        /// events) before the client takes another menu or closes a form.
        /// </summary>
        internal static readonly object Busy = new object();

        /// <summary>The user's answer to a message box: the next queued one (a box the start raises waits for the console's first lines).</summary>
        internal static bool NextAnswer(out int answer)
        {
            LeadingAnswersRead.WaitOne();
            lock (Answers)
            {
                answer = Answers.Count > 0 ? Answers.Dequeue() : 0;
                return answer > 0;
            }
        }

        /// <summary>One line of what SAP would show, with its prefix ([msgbox], [status], [form], [menu], ...).</summary>
        internal static void Print(string line)
        {
            lock (Log) Log.Add(line);
            Console.Out.WriteLine(line);
            Console.Out.Flush();
        }

        /// <summary>An exception thrown by an add-on's event handler (SAP swallows it; the stand-in prints it).</summary>
        internal static void Error(Exception e)
        {
            LastError = e.ToString();
            Print("[error] " + e.GetType().Name + ": " + e.Message.Replace("\r", " ").Replace("\n", " "));
        }
    }

    /// <summary>
    /// Reads the user's actions from standard input, one per line, and runs each on the add-on's UI thread.
    /// End of input is SAP shutting down: the ShutDown app event, then the program's message loop ends.
    /// </summary>
    internal static class ConsoleLoop
    {
        /// <summary>Starts reading; actions wait until the UI thread's message loop is first idle (the program has started).</summary>
        internal static void Start(SynchronizationContext ui)
        {
            Client.LeadingAnswersRead.Reset();
            AddOnThreads.Install();
            WindowsMessageBoxes.Install();
            var ready = new ManualResetEvent(ui == null);
            if (ui != null)
            {
                EventHandler idle = null;
                idle = (s, e) => { System.Windows.Forms.Application.Idle -= idle; ready.Set(); };
                System.Windows.Forms.Application.Idle += idle;
            }
            var t = new Thread(() => Loop(ui, ready)) { IsBackground = true, Name = "SAP client console" };
            t.Start();
        }

        static void Loop(SynchronizationContext ui, ManualResetEvent ready)
        {
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                if (line.Trim().Length == 0) continue;
                string l = line;
                // answer lines before the first action answer the message boxes of the start itself
                if (!Client.LeadingAnswersRead.WaitOne(0) && l.Trim().StartsWith("answer ", StringComparison.OrdinalIgnoreCase))
                {
                    UserActions.Run(l);
                    continue;
                }
                Client.LeadingAnswersRead.Set();
                ready.WaitOne();
                AddOnThreads.WaitAll();
                Run(ui, () => UserActions.Run(l));
            }
            Client.LeadingAnswersRead.Set();
            ready.WaitOne();
            AddOnThreads.WaitAll();
            Run(ui, () =>
            {
                var app = Client.App;
                if (app != null) app.FireAppEvent(BoAppEventTypes.aet_ShutDown);
                System.Windows.Forms.Application.Exit();
            });
        }

        static void Run(SynchronizationContext ui, Action a)
        {
            SendOrPostCallback safe = _ =>
            {
                try { a(); }
                catch (Exception e) { Client.Print("[error] " + e.Message.Replace("\r", " ").Replace("\n", " ")); }
            };
            try { if (ui != null) ui.Send(safe, null); else safe(null); }
            catch (Exception e) { Client.Print("[error] " + e.Message); }
        }
    }

    /// <summary>
    /// The work a user's action sets off on threads of the add-on (an upgrade run by a worker thread): the user waits
    /// for it before the next action, as at SAP's client. Every foreground thread started once the client runs is kept.
    /// </summary>
    internal static class AddOnThreads
    {
        static readonly List<Thread> started = new List<Thread>();
        static bool installed;

        internal static void Install()
        {
            if (installed) return;
            installed = true;
            var harmony = new HarmonyLib.Harmony("SAPbouiCOM.AddOnThreads");
            var postfix = new HarmonyLib.HarmonyMethod(typeof(AddOnThreads).GetMethod(nameof(Started), System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic));
            foreach (var m in typeof(Thread).GetMethods())
                if (m.Name == "Start" && m.GetParameters().Length <= 1) harmony.Patch(m, postfix: postfix);
        }

        static void Started(Thread __instance)
        {
            if (!__instance.IsBackground) lock (started) started.Add(__instance);
        }

        internal static void WaitAll()
        {
            Thread t;
            while (true)
            {
                lock (started) { started.RemoveAll(x => !x.IsAlive); t = started.Find(x => x != Thread.CurrentThread); }
                if (t == null) return;
                t.Join();
            }
        }
    }

    /// <summary>
    /// A file, folder or printer dialog of the add-on (System.Windows.Forms.CommonDialog.ShowDialog) would wait for the
    /// screen: it takes the user's queued path (the console's dialog line) as OK, else it is printed and cancelled.
    /// </summary>
    internal static class FileDialogs
    {
        static bool installed;

        internal static void Install()
        {
            if (installed) return;
            installed = true;
            var harmony = new HarmonyLib.Harmony("SAPbouiCOM.FileDialogs");
            var prefix = new HarmonyLib.HarmonyMethod(typeof(FileDialogs).GetMethod(nameof(Shown), System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic));
            foreach (var m in typeof(System.Windows.Forms.CommonDialog).GetMethods())
                if (m.Name == "ShowDialog" && m.DeclaringType == typeof(System.Windows.Forms.CommonDialog)) harmony.Patch(m, prefix: prefix);
        }

        static bool Shown(System.Windows.Forms.CommonDialog __instance, ref System.Windows.Forms.DialogResult __result)
        {
            string path = null;
            lock (Client.Dialogs) if (Client.Dialogs.Count > 0) path = Client.Dialogs.Dequeue();
            Client.Print("[dialog] " + __instance.GetType().Name + " " + (path ?? "cancelled"));
            __result = path == null ? System.Windows.Forms.DialogResult.Cancel : System.Windows.Forms.DialogResult.OK;
            if (path == null) return false;
            if (__instance is System.Windows.Forms.FileDialog) ((System.Windows.Forms.FileDialog)__instance).FileName = path;
            else if (__instance is System.Windows.Forms.FolderBrowserDialog) ((System.Windows.Forms.FolderBrowserDialog)__instance).SelectedPath = path;
            else if (__instance is System.Windows.Forms.PrintDialog) ((System.Windows.Forms.PrintDialog)__instance).PrinterSettings.PrinterName = path;
            return false;
        }
    }

    /// <summary>
    /// A Windows message box of the add-on itself (System.Windows.Forms.MessageBox) would wait for a click on the
    /// screen, which the console user cannot give: it is printed and answered OK, its only button in the add-on's calls.
    /// </summary>
    internal static class WindowsMessageBoxes
    {
        internal static void Install()
        {
            var harmony = new HarmonyLib.Harmony("SAPbouiCOM.WindowsMessageBoxes");
            var prefix = new HarmonyLib.HarmonyMethod(typeof(WindowsMessageBoxes).GetMethod(nameof(Shown), System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic));
            foreach (var m in typeof(System.Windows.Forms.MessageBox).GetMethods())
                if (m.Name == "Show" && Array.Exists(m.GetParameters(), p => p.Name == "text")) harmony.Patch(m, prefix: prefix);
        }

        static bool Shown(string text, ref System.Windows.Forms.DialogResult __result)
        {
            Client.Print("[winforms msgbox] " + text);
            __result = System.Windows.Forms.DialogResult.OK;
            return false;
        }
    }
}
