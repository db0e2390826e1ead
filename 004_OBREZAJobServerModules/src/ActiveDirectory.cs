using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Collections.Generic;
using OBREZA.JobServer.Abstract;
using OBREZA.JobServer.Plugin;

namespace OBREZA.JobServer.Modules
{
	/// <summary>
	/// Class that represents an Active Directory user defined as a Connection type parameter (sysAD).
	/// </summary>
	internal class ActiveDirectoryUser
	{
		/// <summary>
		/// Values are kept exactly as read from the connection string; any of them may be null when
		/// the key was absent.
		/// </summary>
		public string Domain { get; private set; }
		public string Username { get; private set; }
		public string Password { get; private set; }

		/// <summary>
		/// No validation happens here. Callers decide what a null or blank username means.
		/// </summary>
		public ActiveDirectoryUser(string domain, string username, string password)
		{
			Domain = domain;
			Username = username;
			Password = password;
		}
	}

	/// <summary>
	/// Utility class for Active Directory parameters/tasks.
	/// </summary>
	public class ActiveDirectoryUtils
	{
		/// <summary>
		/// Gets an ActiveDirectory User object from a string parameter of the sysAD string.
		/// </summary>
		/// <param name="ADconnection"></param>
		/// <returns></returns>
		internal static ActiveDirectoryUser BuildActiveDirectoryUser(String ADconnection)
		{
			// A missing key does not fail here. The matching property is left null, and
			// Impersonate then treats a blank username as "no impersonation".
			Dictionary<string, string> csValues = ParameterCollection.ParseConnectionString(ADconnection, "Active Directory");
			_ = csValues.TryGetValue("domain", out string domain);
			_ = csValues.TryGetValue("username", out string login);
			_ = csValues.TryGetValue("password", out string pass);
			return new ActiveDirectoryUser(domain, login, pass);
		}
	}

	/// <summary>
	/// Utility class to allow a local process to run as a different user.
	/// </summary>
	internal class Impersonate : IDisposable
	{
		// logon types
		private const int LogonType_Interactive = 2;
		private const int LogonType_Network = 3;
		private const int LogonType_Batch = 4;
		private const int LogonType_Service = 5;
		private const int LogonType_Unlock = 7;
		private const int LogonType_NetworkClearText = 8;
		private const int LogonType_NewCredentials = 9;

		// logon providers
		private const int LogonProvider_Default = 0; // LOGON32_PROVIDER_DEFAULT
		private const int LogonProvider_WinNT40 = 2; // LOGON32_PROVIDER_WINNT40
		private const int LogonProvider_WinNT50 = 3; // LOGON32_PROVIDER_WINNT50

		// DllImports
		[DllImport("advapi32.dll", SetLastError = true)]
		private static extern bool LogonUser(string username, string domain, string password, int logonType, int logonProvider, out IntPtr token);

		[DllImport("kernel32.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		private static extern bool CloseHandle(IntPtr handle);

		// private variables
		private IntPtr _token = IntPtr.Zero;
		private readonly WindowsIdentity _identity = null;
		private WindowsImpersonationContext _context = null;
		private readonly string _ImpersonatedUsername = null;

		/// <summary>
		/// Creates an instance, also logs in and impersonates the user account specified by the parameters.
		/// </summary>
		/// <param name="domain">AD domain</param>
		/// <param name="username">AD username</param>
		/// <param name="password">AD password</param>
		public Impersonate(string domain = null, string username = null, string password = null)
		{
			// With no username, no logon is attempted and the instance holds no token or context.
			// Dispose is then a no-op, so callers can always wrap work in a using block.
			if (string.IsNullOrWhiteSpace(username))
				return;		// allow no change.

			// Logon type 9 (new credentials) leaves the local identity unchanged and uses the
			// supplied account only for outbound network access. This suits writing to remote
			// shares under another account.
			try
			{
				// logon to AD
				bool success = LogonUser(
					username,
					domain,
					password,
					LogonType_NewCredentials,
					LogonProvider_Default,
					out _token);

				if (!success)
				{
					// failed to logon to AD, throw exception with error message
					int err = Marshal.GetLastWin32Error();
					if (err != 0)
						throw new Win32Exception(err);
				}

				// use passed account, impersonate
				_identity = new WindowsIdentity(_token);
				_context = _identity.Impersonate();
				_ImpersonatedUsername = $"{(string.IsNullOrEmpty(domain) ? "" : domain + "\\")}{username}";
			}
			catch(Exception ex)
			{
				// Logon and impersonation errors are wrapped, with the original kept as the inner
				// exception.
				throw new Exception($"Error impersonating user: {ex.Message}", ex);
			}
		}

		/// <summary>
		/// Reverts the impersonation process and restores the user to the original process context.
		/// </summary>
		public void Dispose()
		{
			// Order matters: the impersonation is undone before the token it was created from is
			// closed.
			try
			{
				// revert impersonation process if required
				if (_context != null)
				{
					_context.Undo();
					_context.Dispose();
				}
				// The fields are reset so that a second Dispose call does nothing.
				_context = null;
				_identity?.Dispose();

				// revert login process if required
				if (_token != IntPtr.Zero)
					CloseHandle(_token);
				_token = IntPtr.Zero;
			}
			catch (Exception ex)
			{
				throw new Exception($"Error cleaning up impersonate: {ex.Message}", ex);
			}
		}

		/// <summary>
		/// Gets the username (in domain\username format) as supplied on impersonate object creation.
		/// </summary>
		public string ImpersonatedUsername => _ImpersonatedUsername;
	}
}
