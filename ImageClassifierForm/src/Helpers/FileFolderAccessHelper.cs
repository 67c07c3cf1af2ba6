namespace Helpers
{
    public static class FileFolderAccessHelper
    {
        /// <summary>Whether a file can be created and deleted in the folder; the reason when not.</summary>
        public static bool CanWriteToFolder(string folderPath, out string errorMessage)
        {
            try
            {
                var probe = Path.Combine(folderPath, $"write_test_{Guid.NewGuid():N}.tmp");
                File.WriteAllText(probe, string.Empty);
                File.Delete(probe);
                errorMessage = string.Empty;
                return true;
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                return false;
            }
        }

        /// <summary>Whether another handle holds the file so that it can't be opened exclusively.</summary>
        public static bool IsFileLocked(string filePath)
        {
            if (!File.Exists(filePath))
                return false;

            try
            {
                using var stream = new FileStream(filePath, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
                return false;
            }
            catch (IOException)
            {
                return true;
            }
        }
    }
}
