using System.IO;

namespace ScourgeBringer
{
    /// <summary>
    /// Progress files: the format version byte, then the bytes as given
    /// </summary>
    static class WEncryptionManager
    {
        public static bool Exists(string path) => File.Exists(path);

        /// <summary>
        /// Writes the file; false when it was written
        /// </summary>
        public static bool Save(string path, byte[] bytes, byte formatVersion, bool leaveMounted)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var stream = File.Create(path))
            {
                stream.WriteByte(formatVersion);
                stream.Write(bytes, 0, bytes.Length);
            }
            return false;
        }

        /// <summary>
        /// The bytes of a file of the given format version, null for any other version
        /// </summary>
        public static byte[] Load(string path, byte formatVersion, bool leaveMounted)
        {
            var bytes = File.ReadAllBytes(path);
            if (bytes.Length == 0 || bytes[0] != formatVersion)
                return null;
            var result = new byte[bytes.Length - 1];
            System.Array.Copy(bytes, 1, result, 0, result.Length);
            return result;
        }
    }
}
