/*
 * Job module that connects to, or disconnects from, a VPN entry already set up on the machine,
 * through DialerHelper. OnRun checks the parameters, optionally logs debug details, and creates a
 * new DialerHelper whose state callback writes to the activity log. It then runs the chosen
 * action. Any exception from the dialer becomes a Fail result, with the text stored in the
 * ErrorMessage output.
 */
using System;
using OBREZA.JobServer.Plugin;
using OBREZA.JobServer.Abstract;

namespace OBREZA.JobServer.Modules
{
    /// <summary>  
    /// Summary description for VPN.  
    /// </summary>  
    public class VPN : ModuleBase
    {
        public override string Description => "Opens/closes a VPN connection on the local machine the JobServer.NET service is running on.";
        public override string InfoURL => "https://kb.example/Q100040";

        public enum ActionType
        {
            Connect,
            Disconnect
        }

        /// <summary>
        /// DialerHelper looks up the stored dial parameters under this name. If no entry matches,
        /// Connect throws and the run fails.
        /// </summary>
        [ParamDef("The name of a pre-established VPN connection. This is the name that is used "
            + "for the VPN connection in the Windows \"Network and Internet Settings\", \"VPN\" "
            + "section.",
          ModuleParameterDirection.In, 0, "VPN connection name", null, ParameterOptions.Required)]
        public string VpnName { get; set; }

        /// <summary>
        /// OnRun creates a new DialerHelper on every run, so its handle starts out empty and
        /// Disconnect always dials first before it hangs up.
        /// </summary>
        [ParamDef("Connect or disconnect to the VPN? (Due to internal limitations, a disconnect "
            + "action will first attempt to connect, and then will disconnect.)",
          ModuleParameterDirection.In, 0, "Action", "Connect", ParameterOptions.Required)]
        public ActionType Action { get; set; }

        [ParamDef("The level of execution detail you want to appear in the log.",
            ModuleParameterDirection.In, 0, "Log output level", "Minimal", ParameterOptions.Required)]
        public OutputLevel LogOutputLevel { get; set; }

        /// <summary>
        /// Because this is an output parameter, the debug parameter listing leaves it out.
        /// </summary>
        [ParamDef("This will be blank if the connect or disconnect command succeeded; otherwise it will contain "
            + "an error message indicating the problem.",
            ModuleParameterDirection.Out, 0, "Error message", null, ParameterOptions.None)]
        public string ErrorMessage { get; set; }

        public VPN() : base("VPN", "Network", "VPN", null, new Guid("ef1f2465-e3ec-430c-a505-7ddbdf77ca93"))
        {
        }

        public override ModuleRunResult OnRun()
        {
            SetMessage($"Initializing...");

            // At Debug level and above, the log gets the formatted input parameters and the
            // assembly details before any dialing happens.
            if (LogOutputLevel >= OutputLevel.Debug)
                ActivityLog.Add("Parameters", Utils.GetFormattedParamtersList(this));

            if (LogOutputLevel >= OutputLevel.Debug)
                ActivityLog.Add("Assembly Information", Utils.GetModuleAssemblyInfo(this));

            try
            {
                // This is cleared first so that a successful run leaves the output empty.
                ErrorMessage = null;

                // A missing name fails the run before a dialer is created, so RAS is never called
                // in that case.
                if (string.IsNullOrWhiteSpace(VpnName))
                {
                    ErrorMessage = "The parameter \"VPN connection name\" must be specified.";
                    ActivityLog.SetError("The parameter \"VPN connection name\" must be specified.", null, true);
                    return new ModuleRunResult { Outcome = ExecutionOutcome.Fail };
                }

                DialerHelper dialer = null;

                try
                {
                    // The callback receives "Connected" or "Disconnected" from DialerHelper once
                    // the action has finished.
                    dialer = new DialerHelper(
                        VpnName,
                        (s) => ActivityLog.Add($"Dialer state: " + s));

                    string pastTense = string.Empty;
                    if (Action == ActionType.Connect)
                    {
                        dialer.Connect();
                        ActivityLog.Add($"Connect successful.");
                        pastTense = $"Connected";
                    }
                    else if (Action == ActionType.Disconnect)
                    {
                        dialer.Disconnect();
                        ActivityLog.Add($"Disconnect successful.");
                        pastTense = $"Disconnected";
                    }

                    var message = $"VPN {pastTense} successfully.";
                    SetMessage(message);
                    ActivityLog.Add(message);
                    return new ModuleRunResult { Outcome = ExecutionOutcome.Success, Message = message };
                }
                catch (Exception e)
                {
                    // Dialer failures, such as a bad entry name, a dial error code or running out
                    // of disconnect retries, end here. The short message goes to the result and
                    // output, and the exception goes to the log.
                    var message = $"An error occurred while trying to {Action} to "
                        + $"VPN connection \"{VpnName}\"";
                    ErrorMessage = message;
                    SetMessage(message);
                    ActivityLog.SetError(null, e, true);
                    return new ModuleRunResult { Outcome = ExecutionOutcome.Fail, Message = message };
                }
            }
            catch (Exception e)
            {
                // This outer handler catches failures outside the dialer block, such as the debug
                // logging above. It returns Fail without a message.
                ActivityLog.SetError(null, e, true);
                return new ModuleRunResult { Outcome = ExecutionOutcome.Fail };
            }
        }
    }
}
