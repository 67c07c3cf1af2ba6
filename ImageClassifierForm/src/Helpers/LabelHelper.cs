using Models;
using Models.Configuration;

namespace Helpers
{
    public static class LabelHelper
    {
        /// <summary>The classification labels of the settings, with their thresholds and enabled flags.</summary>
        public static List<ClassificationLabel> ClassificationLabels(SettingsRoot settings) => [.. settings.ClassificationLabels];
    }
}
