// Stand-in for the client of the archive server, which can't be had here: temporary files are kept
// in the folder that the ArchiveFolder setting names, one folder per company and user, under their hash.
namespace AlneDex.Archive.Client
{
    using System;
    using System.IO;
    using System.Security.Cryptography;
    using Fenlalio.CommonLibrary.Common;

    public class ClientArchive
    {
        /// <summary>
        /// Stores the file and returns the hash of its content, which finds it again.
        /// </summary>
        public string StoreTempFileFromByteArr(string fileName, byte[] file, string userCode, string companyCode)
        {
            string fileHash;
            using (var sha1 = SHA1.Create())
            {
                fileHash = BitConverter.ToString(sha1.ComputeHash(file)).Replace("-", string.Empty);
            }

            string path = GetPath(fileHash, userCode, companyCode);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, file);
            return fileHash;
        }

        /// <summary>
        /// The query parameters that locate a stored file; an unknown hash is refused.
        /// </summary>
        public string RetrieveTempFileURIParameters(string fileHash, string fileName, string userCode, string companyCode)
        {
            if (!File.Exists(GetPath(fileHash, userCode, companyCode)))
            {
                throw new FileNotFoundException("No temporary file with hash " + fileHash);
            }

            return string.Format("hash={0}&name={1}&user={2}&company={3}", fileHash, Uri.EscapeDataString(fileName), Uri.EscapeDataString(userCode), Uri.EscapeDataString(companyCode));
        }

        public byte[] RetrieveTempFileByteArr(string fileHash, string userCode, string companyCode)
        {
            return File.ReadAllBytes(GetPath(fileHash, userCode, companyCode));
        }

        private static string GetPath(string fileHash, string userCode, string companyCode)
        {
            return Path.Combine(CommonSettings.GetFolder("ArchiveFolder"), companyCode, userCode, fileHash);
        }
    }
}
