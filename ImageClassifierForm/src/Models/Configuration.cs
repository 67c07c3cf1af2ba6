namespace Models.Configuration
{
    /// <summary>
    /// The settings file. Each list holds one entry; the code reads and writes entry 0.
    /// </summary>
    public class SettingsRoot
    {
        public List<AdvancedSettings> AdvancedSettings { get; set; } = [];
        public List<FolderPathSettings> FolderPaths { get; set; } = [];
        public List<FilePathSettings> FilePaths { get; set; } = [];
        public List<ClassificationLabel> ClassificationLabels { get; set; } = [];
    }

    public class AdvancedSettings
    {
        /// <summary>"U" points the licence client at its test environment.</summary>
        public string Environment { get; set; } = string.Empty;
        public bool IsInitialInstall { get; set; }
        /// <summary>In KB: files of this size or smaller are skipped.</summary>
        public int MinimumFileSize { get; set; }
        public bool VerboseLoggingEnabled { get; set; }
        public bool CopyFoundFilesToSaveFilePathFolder { get; set; }
        public bool StartAPIOnStartup { get; set; }
        public int APIPortNumber { get; set; }
        public bool EnableGPU { get; set; }
        public int MinimumSessions { get; set; }
        public int MaximumSessions { get; set; }
        public bool StopOnFirstDetection { get; set; }
        /// <summary>Image extensions with their dots, separated by '|'.</summary>
        public string ValidFileExtensions { get; set; } = string.Empty;
        /// <summary>Video extensions with their dots, separated by '|'.</summary>
        public string ValidVideoFileExtensions { get; set; } = string.Empty;
    }

    public class FolderPathSettings
    {
        public string SelectedFolderPath { get; set; } = string.Empty;
        public string SaveFileFolderPath { get; set; } = string.Empty;
        public string LogFilePath { get; set; } = string.Empty;
    }

    public class FilePathSettings
    {
        public string ModelPath { get; set; } = string.Empty;
        public string LabelPath { get; set; } = string.Empty;
    }
}

namespace Models.Extension
{
}
