/*
 * Treats a file as locked when reading all its bytes fails for any reason, including a missing
 * file or denied access.
 */
using System.IO;

namespace SYVODEX.Residente.Win.Tools
{
    public static class FileInfoExtension
    {
        public static bool IsLocked(this FileInfo f)
        {
            try
            {
                string fullName = f.FullName;
                byte[] buffer = File.ReadAllBytes(fullName);
                return false;
            }
            catch
            {
                return true;
            }
        }
    }
}
