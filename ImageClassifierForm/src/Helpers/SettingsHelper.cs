using Models.Configuration;
using Newtonsoft.Json;

namespace Helpers
{
    /// <summary>Reads and writes the JSON settings file.</summary>
    public static class SettingsHelper
    {
        private const string DefaultSettingsFileName = "AppSettings.json";

        /// <summary>An empty path means the default settings file beside the executable.</summary>
        private static string SettingsFilePath(string path) =>
            string.IsNullOrWhiteSpace(path) ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, DefaultSettingsFileName) : path;

        public static (SettingsRoot applicationSettings, bool status, string message) PopulateApplicationSettings(string path)
        {
            try
            {
                var settings = JsonConvert.DeserializeObject<SettingsRoot>(File.ReadAllText(SettingsFilePath(path)));
                return settings is null
                    ? (new SettingsRoot(), false, "The settings file is empty.")
                    : (settings, true, string.Empty);
            }
            catch (Exception ex)
            {
                return (new SettingsRoot(), false, ex.Message);
            }
        }

        public static (bool status, string message) SaveApplicationSettings(string path, SettingsRoot settings)
        {
            try
            {
                File.WriteAllText(SettingsFilePath(path), JsonConvert.SerializeObject(settings, Formatting.Indented));
                return (true, string.Empty);
            }
            catch (Exception ex)
            {
                return (false, ex.Message);
            }
        }
    }
}
