/*
 * Makes sure an RSA key named "JSEncryption" exists in the CNG software key storage provider, then
 * opens (or creates) a CSP RSA key container of the same name in the machine key store. It locates
 * that container's key file under MachineKeys and runs icacls to grant Administrators full control
 * of it. The process exits with 0 on success and 1 on any failure.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;

namespace OBREZA.JobServer.Util.SetupCSP
{
    /**
     * Setup CSP key container.
     */
    public class Program
    {
        static int Main()
        {
            try
            {
                // Creating the key only when it is absent lets the tool be rerun without failing
                // or replacing an existing key.
                if (!CngKey.Exists("JSEncryption", CngProvider.MicrosoftSoftwareKeyStorageProvider))
                {
                    CngKey key = CngKey.Create(CngAlgorithm.Rsa, "JSEncryption", new CngKeyCreationParameters { Provider = CngProvider.MicrosoftSoftwareKeyStorageProvider, KeyUsage = CngKeyUsages.AllUsages });
                    // The key is named, so it persists in the provider after its handle is
                    // released here.
                    key.Dispose();

                    Console.WriteLine("Key created successfully.");
                }

                // UseExistingKey is not set, so constructing the provider creates the container if
                // it does not exist. UseMachineKeyStore puts it in the machine store.
                CspParameters csp = new CspParameters
                {
                    KeyContainerName = "JSEncryption",
                    Flags = CspProviderFlags.UseMachineKeyStore
                };

                using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(csp))
                {
                    // The unique container name is the key file's name under MachineKeys, which is
                    // why it is used to build the path below.
                    Console.WriteLine(rsa.CspKeyContainerInfo.UniqueKeyContainerName);

                    var folder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                    var machineKeyPath = Path.Combine(folder, @"Microsoft\Crypto\RSA\MachineKeys");
                    var keyFile = Path.Combine(machineKeyPath, rsa.CspKeyContainerInfo.UniqueKeyContainerName);

                    // The asterisk makes icacls read S-1-5-32-544 as the built-in Administrators
                    // SID; no other account is granted access to the private key. The path is
                    // quoted so that spaces keep it a single argument.
                    var processStartInfo = new ProcessStartInfo
                    {
                        FileName = "icacls",
                        Arguments = $"\"{keyFile}\" /grant *S-1-5-32-544:F",
                        RedirectStandardOutput = true,
                        UseShellExecute = false,
                        CreateNoWindow = true
                    };

                    Process process = Process.Start(processStartInfo);
                    // ExitCode can only be read once the process has exited.
                    process.WaitForExit();

                    if (process.ExitCode != 0)
                    {
                        // Only standard output is redirected, so icacls's own message becomes the
                        // exception text reported by the catch.
                        throw new Exception(process.StandardOutput.ReadToEnd());
                    }
                }

                return 0;
            }
            catch (Exception e) 
            {
                // Any failure, including a nonzero icacls exit, ends here with exit code 1.
                Console.Error.WriteLine($"Error: {e.Message}");

                return 1;
            }
            finally
            {
            }
        }
    }
}
