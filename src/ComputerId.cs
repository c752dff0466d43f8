//// TaltaDex — Computer ID helper (C#) ////
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace TaltaDex.ComputerIdTool
{
    /// <summary>
    /// Turns the system drive's volume serial and the machine name into a hashed 32-bit code and
    /// its display text.
    /// </summary>
    internal static class ComputerId
    {
        [DllImport("Kernel32.dll", CharSet = CharSet.Ansi)]
        private static extern bool GetVolumeInformation(
            string lpRootPathName,
            [MarshalAs(UnmanagedType.LPStr)] StringBuilder lpVolumeNameBuffer, int nVolumeNameSize,
            out int lpVolumeSerialNumber, out int lpMaximumComponentLength, out int lpFileSystemFlags,
            [MarshalAs(UnmanagedType.LPStr)] StringBuilder lpFileSystemNameBuffer, int nFileSystemNameSize);

        private static int VolumeSerial()
        {
            var name = new StringBuilder(256);
            var fs = new StringBuilder(256);
            int serial, maxLen, flags;
            GetVolumeInformation("C:\\", name, name.Capacity, out serial, out maxLen, out flags, fs, fs.Capacity);
            // Math.Abs throws OverflowException for int.MinValue; GetDisplay catches it and falls
            // back to 0.
            return Math.Abs(serial);
        }

        /// <summary>32-bit id shown as BENCH-XXXX-XXXX.</summary>
        public static string GetDisplay()
        {
            int vol = 0;
            // Any failure in the volume or name lookup leaves 0 or an empty name, so an id is
            // always produced.
            try { vol = VolumeSerial(); } catch { }
            string name = "";
            try { name = System.Environment.MachineName; } catch { }
            return Display(Compute(vol, name));
        }

        public static uint Compute(int volumeSerial, string machineName)
        {
            // Trimming and upper-casing make " pc-01 " and "PC-01" give the same code; null counts
            // as empty.
            machineName = (machineName ?? "").Trim().ToUpperInvariant();
            using (SHA256 sha = SHA256.Create())
            {
                byte[] bytes = Encoding.UTF8.GetBytes("TALTADEX:" + volumeSerial.ToString("X8") + ":" + machineName);
                byte[] digest = sha.ComputeHash(bytes);
                // The first four digest bytes are read little-endian, e.g. 12 34 56 78 becomes
                // 0x78563412.
                uint code = (uint)digest[0] | ((uint)digest[1] << 8) | ((uint)digest[2] << 16) | ((uint)digest[3] << 24);
                // Zero is mapped to 1, so Compute never returns 0.
                return code != 0 ? code : 1;
            }
        }

        public static string Display(uint code)
        {
            string hex = code.ToString("X8");
            // X8 always gives eight digits, so 0x78563412 shows as BENCH-7856-3412.
            return "BENCH-" + hex.Substring(0, 4) + "-" + hex.Substring(4, 4);
        }
    }
}
