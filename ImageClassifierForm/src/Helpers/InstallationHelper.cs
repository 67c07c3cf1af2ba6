using Microsoft.Win32;

namespace Helpers
{
    public static class InstallationHelper
    {
        private const string VcRedistKey = @"SOFTWARE\Microsoft\VisualStudio\14.0\VC\Runtimes\x64";

        /// <summary>
        /// Whether the Visual C++ runtime that ONNX Runtime needs is installed, with its version.
        /// Only Windows has or needs it; elsewhere it is reported present.
        /// </summary>
        public static (bool, string) IsVcRedistInstalled()
        {
            if (!OperatingSystem.IsWindows())
                return (true, "not needed on this platform");

            using var key = Registry.LocalMachine.OpenSubKey(VcRedistKey);
            return (key?.GetValue("Installed") is int installed && installed == 1, key?.GetValue("Version") as string ?? string.Empty);
        }
    }
}
