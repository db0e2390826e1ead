using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace OBREZA.JobServer.Modules
{
  /// <summary>
  /// Impersonates a Windows account for the lifetime of the object; Dispose restores the previous
  /// identity.
  /// </summary>
  class Impersonate : IDisposable
  {
    // Constants
    const int LogonType_Interactive = 2;
    const int LogonType_Network = 3;
    const int LogonType_Batch = 4;
    const int LogonType_Service = 5;
    const int LogonType_Unlock = 7;
    const int LogonType_NetworkClearText = 8;
    const int LogonType_NewCredentials = 9;
    const int LogonProvider_Default = 0;
    const int LogonProvider_WinNT40 = 2;
    const int LogonProvider_WinNT50 = 3;

    // Declarations
    [DllImport("advapi32.dll", SetLastError = true)]
    static extern bool LogonUser(string username, string domain, string password, int logonType, int logonProvider, out IntPtr token);

    [DllImport("kernel32.dll", SetLastError = true)]
    static extern bool CloseHandle(IntPtr handle);

    // Private Data
    private IntPtr _token = IntPtr.Zero;
    private readonly WindowsIdentity _identity = null;
    private WindowsImpersonationContext _context = null;
    private readonly string _ImpersonatedUsername = null;

    /// <summary>
    /// Constructor
    /// </summary>
    public Impersonate(string domain = null, string username = null, string password = null)
    {
      // Early exit and leave members null if the user name was not passed.
      if (string.IsNullOrWhiteSpace(username))
      {
        return;
      }

      // Create new credentials and assume identity
      try
      {
        // These logon options may need to be changed, based on use.
        const int logonType = LogonType_NewCredentials;
        const int logonProvider = LogonProvider_Default;


        // Attempt to log on
        bool isLoggedOn = LogonUser(username, domain, password, logonType, logonProvider, out _token);

        // Logon failed
        if (!isLoggedOn)
        {
          int loginErroCode = Marshal.GetLastWin32Error();
          // A failed logon with error code 0 does not throw, and continues with whatever token was
          // returned.
          if (loginErroCode != 0) //Failed
          {
            throw new Win32Exception(loginErroCode);
          }
        }


        // Assume identity and begin impersonation
        _identity = new WindowsIdentity(_token);
        _context = _identity.Impersonate();
        // Set last, so it is only non-null after impersonation began; the caller uses this to
        // decide whether to log it.
        _ImpersonatedUsername = (string.IsNullOrEmpty(domain) ? "" : domain + @"\") + username;
      }
      catch (Exception ex)
      {
        throw new Exception("Error impersonating user: " + ex.Message, ex);
      }
    }

    /// <summary>
    /// Dispose
    /// </summary>
    public void Dispose()
    {
      // Dispose and release current stored impersonation values
      try
      {
        if (_context != null)
        {
          // Undo must come before the token is closed so the thread reverts to its own identity.
          _context.Undo();
          _context.Dispose();
        }

        _context = null;

        if (_token != IntPtr.Zero)
          CloseHandle(_token);

        _token = IntPtr.Zero;
      }
      catch (Exception ex)
      {
        throw new Exception("Error cleaning up impersonate: " + ex.Message, ex);
      }
    }
    public string ImpersonatedUsername
    {
      get { return _ImpersonatedUsername; }
    }
  }
}
