/*
 * Runs SetupCSP.exe from the test output directory under mono, then checks that it exits with code
 * 1 and writes exactly the not-implemented error message to standard error.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace OBREZA.JobServer.Util.SetupCSP.Tests
{
    public class SetupCspTests
    {
        [Fact]
        public void StopsWithTheErrorOfTheMissingCngKeyStore()
        {
            var psi = new ProcessStartInfo("mono", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SetupCSP.exe"))
            {
                UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true
            };
            using (var p = Process.Start(psi))
            {
                // Standard error is read to the end before waiting for exit, so the child cannot
                // block on a full error pipe.
                string error = p.StandardError.ReadToEnd();
                p.WaitForExit();
                Assert.Equal(1, p.ExitCode);
                Assert.Equal("Error: The method or operation is not implemented.", error.Trim());
            }
        }
    }
}
