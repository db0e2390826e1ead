using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace OBREZA.JobServer.Modules
{
    // This code based off the Microsoft dialer.cs example here: https://msdn.microsoft.com/en-us/library/aa446674%28v=vs.85%29.aspx
    // and adapted from:
    // https://stackoverflow.com/questions/586205/netrasdial-hangup-a-vpn-i-cant-get-it-right
    public class DialerHelper
    {
        #region Constants

        private const int SUCCESS = 0;
        private const int RASCS_PAUSED = 0x1000;
        private const int RASCS_DONE = 0x2000;
        private const int RASCSS_DONE = 0x2000;
        private const int UNLEN = 256;
        private const int PWLEN = 256;
        private const int DNLEN = 15;

        private const int RAS_MaxDeviceType = 16;
        private const int RAS_MaxPhoneNumber = 128;
        private const int RAS_MaxEntryName = 256;
        private const int RAS_MaxDeviceName = 128;
        private const int RAS_MaxCallbackNumber = RAS_MaxPhoneNumber;


        #endregion

        #region DLL extern functions

        /// <summary>
        /// RAS APIs not available in corelibs. Therefore, we have to use <c>System.Runtime.InteropServices.DllImport</c>
        /// to call APIs exposed by RasApi32.dll. 
        /// </summary>
        /// <param name="lpRasDialExtensions"></param>
        /// <param name="lpszPhoneBook"></param>
        /// <param name="lpRasDialParams"></param>
        /// <param name="dwNotifierType"></param>
        /// <param name="lpvNotifier"></param>
        /// <param name="lphRasConn"></param>
        /// <returns></returns>
        [DllImport("rasapi32.dll", CharSet = CharSet.Unicode)]
        static extern int RasDial([In] ref RASDIALEXTENSIONS lpRasDialExtensions, string lpszPhoneBook,
            [In] ref RASDIALPARAMS lpRasDialParams, NotifierType dwNotifierType, Delegate lpvNotifier,
            out IntPtr lphRasConn);


        [DllImport("rasapi32.dll", CharSet = CharSet.Unicode)]
        static extern int RasHangUp(IntPtr hRasConn);

        [DllImport("rasapi32.dll", CharSet = CharSet.Unicode)]
        static extern int RasGetEntryDialParams(string lpszPhoneBook, 
            [In, Out] ref RASDIALPARAMS lpDialParams, out bool lpfPassword);

        [DllImport("rasapi32.dll", CharSet = CharSet.Unicode)]
        static extern int RasGetConnectStatus(IntPtr hRasConn, [In, Out] ref RASCONNSTATUS lpRasConnStatus);

        #endregion

        #region Fields

        private string _entryName = null;
        private Action<string> _stateChanged = null;

        // the connection pointer
        private IntPtr _hRasConn = IntPtr.Zero;
        #endregion
        #region Properties

        #endregion
        #region Constructor

        /// <summary>
        ///     Initialize Win32 Dialer
        /// </summary>
        /// <param name="entryName"></param>
        public DialerHelper(string entryName, Action<string> stateChanged = null)
        {
            _entryName = entryName;
            _stateChanged = stateChanged;
        }

        #endregion

        #region Methods
        /// <summary>
        /// Creates and then initiates a synchronous dial operation with specific extension options.
        /// The function returns after the connection has been established without notification of its progress.
        /// </summary>
        public void Connect()
        {

            // this is basically a copy compatible with msdn sample code
            // no explicit comments. 
            RASDIALEXTENSIONS lpRasDialExtensions = new RASDIALEXTENSIONS();
            lpRasDialExtensions.dwSize = Marshal.SizeOf(lpRasDialExtensions);

            RASDIALPARAMS lpRasDialParams = new RASDIALPARAMS();

            lpRasDialParams.dwSize = Marshal.SizeOf(lpRasDialParams);
            lpRasDialParams.szEntryName = _entryName;

            bool passwordRetrieved;
            // A null phonebook means the default system phonebook, so the entry name must match a
            // connection set up in Windows. This call fills in the stored user name, domain and,
            // if saved, the password.
            int result = RasGetEntryDialParams(null, ref lpRasDialParams, out passwordRetrieved);

            if (result != SUCCESS)
                throw new Exception($"Unable to retrieve connection info for \"{_entryName}\". " +
                    $"Please ensure the VPN connection name is correct.");

            // dwSize is set again after the fill-in so the struct handed to RasDial carries the
            // size this process marshals.
            lpRasDialParams.dwSize = Marshal.SizeOf(lpRasDialParams);

            // Win32 API -> DWORD RasDial(LPRASDIALEXTENSIONS lpRasDialExtensions, LPCTSTR lpszPhonebook, LRASDIALPARAMS lpRasDialParams, DWORD notifierType, LPVOID lpvNotifier, LPHRASCONN lphRasConn);        
            result = RasDial(ref lpRasDialExtensions, null, ref lpRasDialParams, NotifierType.NotifierSynchronous,
                                            null, out _hRasConn);

            if (result != SUCCESS)
            {
                // A failed dial can still hand back a handle, which is hung up so that nothing
                // stays allocated.
                if (_hRasConn != IntPtr.Zero)
                    RasHangUp(_hRasConn);
                _hRasConn = IntPtr.Zero;
                throw new Exception($"Unable to connect: Error code {result.ToString()} returned.");
            }


            // Check if RasConnect object is valid? 
            RASCONNSTATUS lpRasConnStatus = new RASCONNSTATUS();
            lpRasConnStatus.dwSize = Marshal.SizeOf(lpRasConnStatus);

            // Win32 API -> DWORD RasGetConnectStatus(HRASCONN hrasconn, LPRASCONNSTATUS lpRasConnStatus);
            int resultError = RasGetConnectStatus(_hRasConn, ref lpRasConnStatus);

            if (resultError != SUCCESS)
                throw new Exception($"Connection open was successful: Error code {resultError.ToString()} retrieving "
                    + $"status returned.");

            // The callback is raised only after both the dial and the status read succeed.
            _stateChanged?.Invoke("Connected");
        }

        /// <summary>
        /// Terminates a remote access connection. The hangup does not return until the connection has been terminated.
        /// </summary>
        public void Disconnect()
        {
            // Without a handle from an earlier Connect on this instance there is nothing to hang
            // up, so a connection is opened first to get one. A Disconnect on a fresh instance
            // therefore always dials first.
            if (_hRasConn == IntPtr.Zero)
            {
                // first need to connect
                Connect();
            }

            RASCONNSTATUS rasConnStatus = new RASCONNSTATUS();

            // Up to 20 tries with a 200 ms pause between them, so about 4 seconds at most before
            // giving up.
            int maxRetries = 20;
            int retries = 0;

            while (retries++ < maxRetries)
            {

                //MSDN: Applications should always make another call to RasHangUp to ensure that the connection is terminated, 
                // even if RasGetConnectStatus fails with ERROR_INVALID_HANDLE. 

                // Win32 API -> DWORD WINAPI RasHangUp(_In_  HRASCONN hrasconn);
                int resultError = RasHangUp(_hRasConn);

                if (resultError != SUCCESS)
                    throw new Exception($"Unable to disconnect: Error code {resultError.ToString()} returned.");

                rasConnStatus = new RASCONNSTATUS();
                rasConnStatus.dwSize = Marshal.SizeOf(rasConnStatus);

                //lets make sure it worked.
                int result = RasGetConnectStatus(_hRasConn, ref rasConnStatus);
                // A status error of 6 (invalid handle) counts as disconnected, as does a
                // Disconnected state. The handle is cleared so a later Disconnect dials again
                // instead of reusing it.
                if (result == 6 || rasConnStatus.rasconnstate == RasConnectionState.Disconnected)
                {
                    _hRasConn = IntPtr.Zero;
                    _stateChanged?.Invoke("Disconnected");
                    return;
                } 

                Thread.Sleep(200);
            }

            // Reached only when all 20 tries end without the link showing as disconnected.
            throw new Exception("Unable to disconnect; max number of retries reached.");
        }

        #endregion

        #region Structures, delegates, enums

        /// <summary>
        /// Specifies an application-defined callback function that RAS calls to provide new connection progress information.
        /// </summary>
        /// <param name="dwCallbackId"></param>
        /// <param name="dwSubEntry"></param>
        /// <param name="hrasconn"></param>
        /// <param name="message"></param>
        /// <param name="rascs"></param>
        /// <param name="dwError"></param>
        /// <param name="dwExtendedError"></param>
        /// <returns></returns>
        delegate bool RasDialFunc2(IntPtr dwCallbackId, Int32 dwSubEntry, IntPtr hrasconn, UInt32 message,
                                                                   RasConnectionState rascs, Int32 dwError, Int32 dwExtendedError);

        //
        // Structure for returning information about an active
        // Remote Access connection.
        //
        [StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
        private struct RASCONNSTATUS
        {
            public int dwSize;
            public RasConnectionState rasconnstate;
            public int dwError;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = RAS_MaxDeviceType + 1)]
            public string szDeviceType;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = RAS_MaxDeviceName + 1)]
            public string szDeviceName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = RAS_MaxPhoneNumber + 1)]
            public string szPhoneNumber;
            public RASTUNNELENDPOINT localEndpoint;
            public RASTUNNELENDPOINT remoteEndpoint;
            public RasConnectionSubState rasconnsubstate;
        }
       

        private enum NotifierType
        {
            NotifierSynchronous = 0x00000000,
            RasDialFunc2 = 0x00000002
        }

        [StructLayout(LayoutKind.Sequential, Pack = 4)]        
        struct RASDEVSPECIFICINFO {
            public int dwSize;
            public IntPtr pbDevSpecificInfo;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        struct RASDIALEXTENSIONS
        {
            public int dwSize;
            public RDEOPT dwfOptions;
            public IntPtr hwndParent;
            public IntPtr reserved;
            public IntPtr reserved1;
            public RASEAPINFO RasEapInfo;
            public Boolean fSkipPppAuth;
            public RASDEVSPECIFICINFO RasDevSpecificInfo;
        }

        /// <summary>
        /// Each string buffer is its maximum length plus one for the terminating null; the sizes
        /// must match the native struct or RasGetEntryDialParams rejects dwSize.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
        private struct RASDIALPARAMS
        {
            public int dwSize;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = RAS_MaxEntryName + 1)]
            public string szEntryName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = RAS_MaxPhoneNumber + 1)]
            public string szPhoneNumber;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = RAS_MaxCallbackNumber + 1)]
            public string szCallbackNumber;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = UNLEN + 1)]
            public string szUserName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = PWLEN + 1)]
            public string szPassword;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DNLEN + 1)]
            public string szDomain;
            public int dwSubEntry;
            public IntPtr dwCallbackId;
            public int dwIfIndex;
        }

        //
        // structure for getting information about an
        // extensible eap
        //
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        struct RASEAPINFO
        {
            public int dwSizeofEapInfo;
            public IntPtr pbEapInfo;
        }


        [StructLayout(LayoutKind.Sequential)]
        private struct RASTUNNELENDPOINT
        {
            public RASTUNNELENDPOINTTYPE type;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] addr;
        }       

        [Flags]
        enum RDEOPT : int
        {
            // Paused states are enumerated. User might terminate a hung up connection.
            None = 0,
            PausedStates = 0x00000002,

        }

        /// <summary>
        /// Values are positional. Members after an explicit value count on from it, so Disconnected
        /// is RASCS_DONE + 1 and the paused states start at RASCS_PAUSED. Inserting a member shifts
        /// every later value.
        /// </summary>
        enum RasConnectionState
        {
            OpenPort = 0,
            PortOpened,
            ConnectDevice,
            DeviceConnected,
            AllDevicesConnected,
            Authenticate,
            AuthNotify,
            AuthRetry,
            AuthCallback,
            AuthChangePassword,
            AuthProject,
            AuthLinkSpeed,
            AuthAck,
            ReAuthenticate,
            Authenticated,
            PrepareForCallback,
            WaitForModemReset,
            WaitForCallback,
            Projected,
            StartAuthentication,         //Windows 2000 and Windows XP: 
            CallbackComplete,            // Windows 2000 and Windows XP:   
            LogOnNetwork,                //Windows 2000 and Windows XP:
            SubEntryConnected = 22,
            SubEntryDisconnected = 23,   // Windows Vista and Windows XP with SP2:
            ApplySettings = 24,          // Windows Vista and Windows XP with SP2: 
            Interactive = RASCS_PAUSED,
            RetryAuthentication,
            CallbackSetByCaller,
            PasswordExpired,
            InvokeEapUI,
            Connected = RASCS_DONE,
            Disconnected
        }

        enum RasConnectionSubState
        {
            /// <summary>
            /// No dormancy state.
            /// </summary>
            None,
            /// <summary>
            /// The connection is dormant.
            /// </summary>
            Dormant,
            /// <summary>
            /// The connection is reconnecting.
            /// </summary>
            Reconnecting,
            /// <summary>
            /// The connection is reconnected.
            /// </summary>
            Reconnected = RASCSS_DONE
        }

        /// <summary>
        /// Different types of Endpoint.
        /// </summary>
        enum RASTUNNELENDPOINTTYPE
        {
            Unknown,
            IPv4,
            IPv6,
        }
        #endregion
    }
}
