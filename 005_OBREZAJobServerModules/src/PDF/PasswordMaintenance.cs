/*
 * Rewrites the password protection of PDF files in place. Each listed file is opened, with a
 * password if one is supplied, stripped of its encryption, given any new user or owner password
 * and saved back over itself. OnRun checks the parameters and groups the source paths by folder.
 * It then walks every group and file inside an impersonation scope built from an optional Active
 * Directory connection, recording each saved file for the FileList output. Stop only sets a flag
 * that the loops check between folders and between files. Per-file failures are logged and
 * skipped, while any other exception fails the whole run.
 */
using System.Collections.Generic;
using System.Linq;
using OBREZA.JobServer.Abstract;
using OBREZA.JobServer.Plugin;

namespace OBREZA.JobServer.Modules.PDF
{
    public class PasswordMaintenance : ModuleBase
    {
        /// <summary>
        /// Checked by the loops in OnRun and reset at the start of each run, so a stop requested
        /// during an earlier run does not end this one.
        /// </summary>
        private bool _processHasBeenAskedToStop = false;

        // fields that are shared across methods
        private string message;

        public override string Description => "Set/clear PDF password(s).";
        public override string InfoURL => "https://kb.productdocs.example/Q100125";


        [ParamDef
                ("sysAD",
                "Active Directory name and login credentials for " +
                "account with permissions to perform the requested operation. " +
                "Optional.",
                    ModuleParameterDirection.In,
                    0,
                    "Active Directory connection",
                    null,
                    ParameterOptions.None)
        ]
        public string ADConnection { get; set; }

        [ParamDef
            ("The file source is a list of one or more files, using fully qualified pathnames, " +
            "such as a `FileList` output parameter from another module. A typical example " +
            "being the `[Files] Find` module.",
            ModuleParameterDirection.InOut,
            0,
            "File source",
            null,
            ParameterOptions.Required)
        ]
        public List<string> FileSource { get; set; }

        /// <summary>
        /// When empty, every file is opened without a password.
        /// </summary>
        [ParamDef
            ("Password used to open PDF files. Leave blank when source file(s) do not use a password.",
            ModuleParameterDirection.In,
            0,
            "Open password",
            null,
            ParameterOptions.None)
        ]
        public string OpenPassword { get; set; }

        [ParamDef
            ("User password assigned to the saved file(s).",
            ModuleParameterDirection.In,
            0,
            "New user password",
            null,
            ParameterOptions.None)
        ]
        public string NewUserPassword { get; set; }

        [ParamDef
            ("Owner password assigned to the saved file(s).",
            ModuleParameterDirection.In,
            0,
            "New owner password",
            null,
            ParameterOptions.None)
        ]
        public string NewOwnerPassword { get; set; }

        [ParamDef
            ("The level of execution detail you want to appear in the log.",
                ModuleParameterDirection.In,
                0,
                "Log output level",
                nameof(OutputLevel.Minimal),
                ParameterOptions.Required)
        ]
        public OutputLevel LogOutputLevel { get; set; }

        [ParamDef
            ("List of pathnames (files) that were processed.",
            ModuleParameterDirection.Out,
            0,
            "Processed file list",
            null,
            ParameterOptions.None)
        ]
        public List<string> FileList
        { get; set; }

        public PasswordMaintenance() : base(
                "PasswordMaintenance",
                "PDF",
                "Password Maintenance",
                null,
                System.Guid.Parse("{491571E2-F309-42EB-AF3C-1795A1B55854}"))
        { }

        public override ModuleRunResult OnRun()
        {
            _processHasBeenAskedToStop = false;
            SetMessage("Initializing...");

            ActivityLog.LogParametersAndAssemblyInfo(LogOutputLevel);

            var processedFileGroups = new FileGroups();
            int sourceFileCount = 0;
            int changedFileCount = 0;

            try
            {
                // With every password parameter empty there is nothing to do, so the run fails.
                // Supplying only OpenPassword is accepted: encryption is reset below and no new
                // password is set, so the files are saved unprotected.
                if
                    (
                        string.IsNullOrEmpty(OpenPassword) &&
                        string.IsNullOrEmpty(NewUserPassword) &&
                        string.IsNullOrEmpty(NewOwnerPassword)
                    )
                {
                    // Filled from the processed collection, which has nothing added yet, so the
                    // output parameter is still set on this early return.
                    FileList = processedFileGroups.ToJsonList();
                    message = "At least one of the parameters for password is required.";
                    SetMessage(message);
                    ActivityLog.Add(message);
                    return new ModuleRunResult { Outcome = ExecutionOutcome.Fail, Message = ResultMessages.IncorrectParameters };
                }


                var sourceFileGroups = new FileGroups(FileSource);
                FileList = new List<string>();

                // Having no files to process counts as success, not failure.
                if (sourceFileGroups.FileCount == 0)
                {
                    FileList = processedFileGroups.ToJsonList();
                    SetMessage(ResultMessages.StepHasNoFilesToProcess);
                    return new ModuleRunResult { Outcome = ExecutionOutcome.Success, Message = ResultMessages.StepHasNoFilesToProcess };
                }

                var credentials = ActiveDirectoryUtils.BuildActiveDirectoryUser(ADConnection);

                // When no credentials are built, the null-conditional accesses pass nulls to
                // Impersonate; a username is logged only when one results.
                using (Impersonate impersonation = new Impersonate(credentials?.Domain, credentials?.Username, credentials?.Password))
                {
                    if (impersonation != null && !string.IsNullOrEmpty(impersonation.ImpersonatedUsername))
                    {
                        ActivityLog.Add("Using ADConnection with username:" + impersonation.ImpersonatedUsername);
                    }

                    foreach (var group in sourceFileGroups.Groups)
                    {
                        // Stop requests are honoured between folders and between files, so a file
                        // already in progress still completes.
                        if (_processHasBeenAskedToStop) break;

                        // Files in a missing folder are skipped without being added to
                        // sourceFileCount.
                        if (!System.IO.Directory.Exists(group.Path))
                        {
                            ActivityLog.Add($"Unable to find source folder \"{group.Path}\", skipping any files in it.");
                            continue;
                        }

                        foreach (string filePathname in group.Files.Select(f => f.FullName))
                        {
                            // Counted before the file is opened, so a file that fails to open or
                            // save still counts. For example, three files with one failing give "3
                            // source file(s), 2 changed".
                            sourceFileCount++;

                            if (_processHasBeenAskedToStop) break;

                            PdfSharp.Pdf.PdfDocument pdf = null;

                            if (LogOutputLevel >= OutputLevel.High)
                            {
                                ActivityLog.Add($"Processing file \"{filePathname}\".");
                            }

                            try
                            {
                                // Open source document and save changes.
                                // Note, this keeps the same filename (no renaming etc.).
                                if (!string.IsNullOrEmpty(OpenPassword))
                                {
                                    pdf = PdfSharp.Pdf.IO.PdfReader.Open(filePathname, OpenPassword);
                                }
                                else
                                {
                                    pdf = PdfSharp.Pdf.IO.PdfReader.Open(filePathname);
                                }
                                // All existing protection is cleared first, so any password not
                                // supplied again is removed. For example, with only
                                // NewOwnerPassword set, the saved file has an owner password and
                                // no user password.
                                pdf.SecurityHandler.SetEncryptionToNoneAndResetPasswords();
                                if (!string.IsNullOrEmpty(NewUserPassword))
                                {
                                    pdf.SecuritySettings.UserPassword = NewUserPassword;
                                }
                                if (!string.IsNullOrEmpty(NewOwnerPassword))
                                {
                                    pdf.SecuritySettings.OwnerPassword = NewOwnerPassword;
                                }
                                // Encryption is reapplied only when a new password was set;
                                // otherwise the file is saved unencrypted.
                                if (!string.IsNullOrEmpty(NewUserPassword) || !string.IsNullOrEmpty(NewOwnerPassword))
                                {
                                    pdf.SecurityHandler.SetEncryption(PdfSharp.Pdf.Security.PdfDefaultEncryption.V5);
                                }
                                // Writes to the source path, replacing the original file.
                                pdf.Save(filePathname);

                                // Add file to list of processed files.
                                processedFileGroups.AddFile(filePathname, group.Path);

                                if (LogOutputLevel >= OutputLevel.High)
                                {
                                    ActivityLog.Add($"File \"{filePathname}\" updated successfully.");
                                }
                                changedFileCount++;
                            }
                            catch (System.Exception ex)
                            {
                                // A failing file is logged and the loop moves on to the next file
                                // instead of ending the run.
                                message = "Error processing file: \"" + filePathname + "\"";
                                SetMessage(message);
                                ActivityLog.SetError("Error processing file: \"" + filePathname + "\"", ex, true);
                            }
                            finally
                            {
                                // Runs for success and failure alike, so each document is closed
                                // and disposed before the next file is opened.
                                if (pdf != null)
                                {
                                    pdf.Close();
                                    pdf.Dispose();
                                }
                                pdf = null;
                            }
                        }
                    }

                } // Impersonation

                // Set before the stop check, so files saved before a stop are still reported.
                FileList = processedFileGroups.ToJsonList();

                if (_processHasBeenAskedToStop)
                {
                    message = ResultMessages.StoppedAtRequest;
                    SetMessage(message);
                    // A stop yields NoResult rather than Success or Fail, and no summary counts
                    // are reported.
                    return new ModuleRunResult { Outcome = ExecutionOutcome.NoResult, Message = ResultMessages.StoppedAtRequest };
                }

                message = $"{sourceFileCount} source file(s), {changedFileCount} changed";
                SetMessage(message);
                ActivityLog.Add(message);
                return new ModuleRunResult { Outcome = ExecutionOutcome.Success, Message = message };
            }
            catch (System.Exception ex)
            {
                // Reached only by exceptions outside the per-file try, such as while building the
                // file groups or credentials, or from the impersonation scope, so the run fails as
                // a whole.
                message = "An unrecoverable error occurred during processing.";
                SetMessage("Failed processing.");
                ActivityLog.SetError(null, ex, true);
                return new ModuleRunResult { Outcome = ExecutionOutcome.Fail, Message = ResultMessages.StepFailed };
            }
        }

        /// <summary>
        /// Returns at once. OnRun sees the flag at its next check and ends with NoResult.
        /// </summary>
        public override bool Stop()
        {
            _processHasBeenAskedToStop = true;
            return true;
        }

    }
}
