/*
 * Encrypts a text file with the mode, add-on name and code given as arguments, then writes the
 * Base64 result decoded to raw bytes; exit code 2 means the argument count was wrong.
 */
using System;
using System.IO;
using CALLAZA.Base.GlobalCrypting;

namespace CALLAZA.Tools.Encrypt
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length != 5)
            {
                Console.Error.WriteLine("usage: Encrypt <mode> <addOnName> <addOnCode> <in> <out>");
                return 2;
            }
            string base64 = new CALLAZA_GlobalCrypting(args[1], args[2]).CALLAZA_m_EncryptDataG(args[0], File.ReadAllText(args[3]));
            // Creating the output's folder first keeps the write from failing on a missing
            // directory.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(args[4])));
            File.WriteAllBytes(args[4], Convert.FromBase64String(base64));
            return 0;
        }
    }
}
