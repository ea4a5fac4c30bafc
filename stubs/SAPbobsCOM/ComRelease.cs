// Stand-in for SAP Business One's DI API (SAPbobsCOM): makes Marshal.ReleaseComObject a no-op for the stand-ins'
// own objects (SAPbobsCOM / SAPbouiCOM), which are plain managed objects that Mono would refuse to release.
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using HarmonyLib;

namespace SAPbobsCOM
{
    public static class ComRelease
    {
        static readonly object gate = new object();
        static bool installed;

        public static void Install()
        {
            lock (gate)
            {
                if (installed) return;
                installed = true;
                var harmony = new Harmony("SAPbobsCOM.ComRelease");
                var prefix = new HarmonyMethod(typeof(ComRelease).GetMethod(nameof(Prefix), BindingFlags.Static | BindingFlags.NonPublic));
                foreach (var name in new[] { "ReleaseComObject", "FinalReleaseComObject" })
                {
                    var m = typeof(Marshal).GetMethod(name, BindingFlags.Static | BindingFlags.Public, null, new[] { typeof(object) }, null);
                    if (m != null) harmony.Patch(m, prefix: prefix);
                }
            }
        }

        static bool Prefix(object __0, ref int __result)
        {
            var o = __0;
            if (o == null) return true;
            var asm = o.GetType().Assembly.GetName().Name;
            if (asm == "SAPbobsCOM" || asm == "SAPbouiCOM") { __result = 0; return false; }
            return true;
        }
    }
}
