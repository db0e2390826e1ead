/*
 * Packs two database files, the RSA key pair held in a named machine-level CSP key container, and
 * a JSON manifest into a zip archive, and reverses the process on restore. The private key is
 * exported as XML and encrypted with AES-256-CBC under a key derived from the password via PBKDF2
 * (SHA-256, 100,000 iterations) and a random 32-byte salt. The salt is stored in the manifest, and
 * the IV is prepended to the ciphertext in the key entry. Restore reads that salt, derives the
 * same key, decrypts, re-imports the key into the container the manifest names, and only then
 * extracts the databases.
 */
using System;
using System.IO.Compression;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace OBREZA.JobServer.Util.Backup
{
    /// <summary>
    /// Owns the open CSP handle in _cspRSA, so callers wrap instances in using blocks to release
    /// it.
    /// </summary>
    public class BackupManager : IDisposable
    {
        // CSP Parameters
        private CspParameters _cspParams;
        /// <summary>
        /// Opened once by the constructor; opening a container that holds no key makes the provider
        /// generate a new key pair in it.
        /// </summary>
        private RSACryptoServiceProvider _cspRSA;

        public BackupManager()
        {
            // Initialize CSP Parameters
            _cspParams = new CspParameters();
            _cspParams.KeyContainerName = "JSEncryption";
            // Uses the machine key store rather than the current user's profile, so the container
            // is shared across accounts on the machine.
            _cspParams.Flags = CspProviderFlags.UseMachineKeyStore;
            _cspRSA = new RSACryptoServiceProvider(_cspParams);
        }

        public void CreateBackup(string dbPath, string backupFile, string password, bool deleteBeforeBackup)
        {
            // Delete an existing backup file when overwriting
            if (deleteBeforeBackup)
            {
                Console.Write($"Deleting existing backup file at {backupFile} before creating new backup...\r");
                File.Delete(backupFile);
                // Overwrites the carriage-return progress message with spaces one short of the
                // window width, so the next line starts on a blank row.
                Console.Write(new string(' ', Console.WindowWidth - 1) + "\r");
                Console.WriteLine($"Existing {backupFile} deleted.\r");
            }

            Console.Write("Creating backup...\r");

            // Create mode refuses an existing file, which is why CreateBackup deletes the old file
            // first when overwriting is requested.
            using (var archive = ZipFile.Open(backupFile, ZipArchiveMode.Create))
            {
                // Add database files to the archive
                archive.CreateEntryFromFile(Path.Combine(dbPath, "JobServer.db"), "JobServer.db");
                // Entries keep the bare file names, which RestoreDatabaseFile looks up again by
                // the same names.
                archive.CreateEntryFromFile(Path.Combine(dbPath, "JobServer-Logs.db"), "JobServer-Logs.db");

                // Generate salt for encryption
                var saltBytes = GenerateSalt();

                // Export and encrypt the RSA private key
                var encryptedRsaKey = ExportEncryptedRSAKey(password, saltBytes);

                // Add the encrypted key to the archive
                var keyEntry = archive.CreateEntry("encryption.key");
                // The entry holds the raw bytes: a 16-byte IV followed by the ciphertext.
                using (var entryStream = keyEntry.Open())
                    entryStream.Write(encryptedRsaKey, 0, encryptedRsaKey.Length);

                // Create and store the manifest data
                var manifest = new
                {
                    Timestamp = DateTime.UtcNow,
                    KeyContainerName = _cspParams.KeyContainerName,
                    Encrypted = true,
                    Salt = Convert.ToBase64String(saltBytes),
                    Version = "1.0"
                };
                // RestoreBackup reads Salt and KeyContainerName back from this entry; a 32-byte
                // salt becomes 44 Base64 characters.
                var manifestEntry = archive.CreateEntry("backup.manifest");
                using (var writer = new StreamWriter(manifestEntry.Open()))
                    writer.Write(JsonConvert.SerializeObject(manifest, Newtonsoft.Json.Formatting.Indented));
            }

            Console.Write(new string(' ', Console.WindowWidth - 1) + "\r");
            Console.WriteLine($"Backup created: {backupFile}");
        }

        /// <summary>
        /// Returns IV plus padded ciphertext. For example, 1,700 bytes of key XML pad to 1,712
        /// bytes of ciphertext (PKCS7 always adds 1 to 16 bytes), giving 1,728 bytes in total.
        /// </summary>
        private byte[] ExportEncryptedRSAKey(string password, byte[] salt)
        {
            // Export the RSA key as a simple XML string
            string rsaKeyXml = _cspRSA.ToXmlString(true); // Private key included
            byte[] rsaKeyBytes = Encoding.UTF8.GetBytes(rsaKeyXml);

            // Encrypt the RSA key data
            using (Aes aes = Aes.Create())
            {
                aes.KeySize = 256;
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;

                // Password, salt, iteration count and hash must match DecryptRSAKey exactly, or
                // decryption fails.
                using (var derivedBytes = new Rfc2898DeriveBytes(password, salt, 100000, HashAlgorithmName.SHA256))
                {
                    aes.Key = derivedBytes.GetBytes(32);
                    // A fresh random IV is drawn on every export, so two backups with the same
                    // password still differ.
                    aes.GenerateIV();

                    using (var ms = new MemoryStream())
                    {
                        ms.Write(aes.IV, 0, aes.IV.Length);
                        using (var cryptoStream = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
                        {
                            cryptoStream.Write(rsaKeyBytes, 0, rsaKeyBytes.Length);
                            // Writes the final padded block into ms before its contents are copied
                            // out.
                            cryptoStream.FlushFinalBlock();
                        }
                        return ms.ToArray();
                    }
                }
            }
        }

        /// <summary>
        /// Decrypts the key before replacing any files, so a wrong password ends the restore with
        /// the key container and databases untouched.
        /// </summary>
        public void RestoreBackup(string dbPath, string backupFile, string password)
        {
            using (var archive = ZipFile.OpenRead(backupFile))
            {
                // Read the manifest data
                var manifestEntry = archive.GetEntry("backup.manifest");
                string manifestData;
                using (var reader = new StreamReader(manifestEntry.Open()))
                    manifestData = reader.ReadToEnd();

                // Parse the manifest data
                dynamic manifest = JsonConvert.DeserializeObject(manifestData);
                byte[] salt = Convert.FromBase64String((string)manifest.Salt);

                // Read the encrypted RSA key
                var keyEntry = archive.GetEntry("encryption.key");
                byte[] encryptedData;
                using (var stream = keyEntry.Open())
                using (var memoryStream = new MemoryStream())
                {
                    stream.CopyTo(memoryStream);
                    encryptedData = memoryStream.ToArray();
                }

                string rsaKeyXml;
                try
                {
                    // Decrypt the RSA key
                    rsaKeyXml = DecryptRSAKey(encryptedData, password, salt);
                }
                catch (CryptographicException)
                {
                    Console.WriteLine("Invalid backup password. Decryption failed.");
                    return;
                }

                // Free the existing CSP so tha it can be reinitialized with the new key
                _cspRSA.Dispose();
                // Clearing the field lets Dispose skip the already released provider.
                _cspRSA = null;

                // Import the RSA key into CSP
                ImportRSAKey(rsaKeyXml, (string)manifest.KeyContainerName);

                // Restore databases
                RestoreDatabaseFile(dbPath, archive, "JobServer.db");
                RestoreDatabaseFile(dbPath, archive, "JobServer-Logs.db");
            }
        }

        /// <summary>
        /// Moves an existing file aside by appending ".old_" and the local time as 14 digits
        /// (yyyyMMddHHmmss), because ExtractToFile without overwrite throws when the target exists.
        /// </summary>
        private void RestoreDatabaseFile(string dbPath, ZipArchive archive, string dbName)
        {
            Console.Write($"Restoring backup to {dbName}...\r");
            ZipArchiveEntry dbEntry = archive.GetEntry(dbName);
            string dbFilePath = Path.Combine(dbPath, dbName);

            // rename existing file if it exists
            if (File.Exists(dbFilePath))
            {
                var backupFilePath = dbFilePath + ".old_" + DateTime.Now.ToString("yyyyMMddHHmmss");
                File.Move(dbFilePath, backupFilePath);
                Console.WriteLine($"Existing database backed up to: {backupFilePath}");
            }

            dbEntry.ExtractToFile(dbFilePath);
            Console.Write(new string(' ', Console.WindowWidth - 1) + "\r");
            Console.WriteLine($"Backup restored to: {dbName}");
        }

        /// <summary>
        /// Splits the input into a 16-byte IV, matching the AES block size, followed by the
        /// ciphertext. A wrong password usually surfaces as a CryptographicException when the
        /// padding is checked.
        /// </summary>
        private string DecryptRSAKey(byte[] encryptedData, string password, byte[] salt)
        {
            // Decrypt the RSA key data
            using (Aes aes = Aes.Create())
            {
                aes.KeySize = 256;
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;

                using (var derivedBytes = new Rfc2898DeriveBytes(password, salt, 100000, HashAlgorithmName.SHA256))
                {
                    aes.Key = derivedBytes.GetBytes(32);

                    // Extract IV
                    byte[] iv = new byte[16];
                    Array.Copy(encryptedData, 0, iv, 0, 16);
                    aes.IV = iv;

                    // Extract encrypted RSA key data
                    byte[] cipherText = new byte[encryptedData.Length - 16];
                    Array.Copy(encryptedData, 16, cipherText, 0, cipherText.Length);

                    using (var ms = new MemoryStream(cipherText))
                    using (var cryptoStream = new CryptoStream(ms, aes.CreateDecryptor(), CryptoStreamMode.Read))
                    using (var reader = new StreamReader(cryptoStream, Encoding.UTF8))
                    {
                        return reader.ReadToEnd();
                    }
                }
            }
        }

        /// <summary>
        /// FromXmlString loads the decrypted pair into the named container, and PersistKeyInCsp
        /// keeps it stored there after the provider is disposed.
        /// </summary>
        private void ImportRSAKey(string rsaXml, string keyContainerName)
        {
            // Import the RSA key back into CSP
            var cspParams = new CspParameters();
            cspParams.KeyContainerName = keyContainerName;
            cspParams.Flags = CspProviderFlags.UseMachineKeyStore;

            using (var rsa = new RSACryptoServiceProvider(cspParams))
            {
                rsa.FromXmlString(rsaXml);
                rsa.PersistKeyInCsp = true;
            }

            Console.WriteLine("RSA key imported.");
        }

        private byte[] GenerateSalt()
        {
            // 32 bytes of salt from the cryptographic random generator; this is also the size
            // stored in the manifest.
            byte[] salt = new byte[32];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(salt);
            }
            return salt;
        }

        /// <summary>
        /// The null-conditional call covers the case where RestoreBackup has already disposed and
        /// cleared the provider.
        /// </summary>
        public void Dispose()
        {
            // Dispose managed resources.
            _cspRSA?.Dispose();
            _cspRSA = null;
        }
    }
}
