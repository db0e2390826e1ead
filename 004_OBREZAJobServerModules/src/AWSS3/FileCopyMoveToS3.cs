/*
 * Uploads a list of local files to an AWS S3 bucket as a job module, and deletes each source
 * afterwards when the action is Move. OnRun checks the connection string and the bucket, then
 * expands FileSource through FileGroups. Inside an impersonation scope built from the optional
 * Active Directory connection, it hands the files to S3Helper.UploadFiles together with the root
 * folder and the subfolder, same-size and move options. The returned paths become the FileList
 * output, and the outcome depends on cancellation, warnings or exceptions. Stop and OnRun share
 * one CancellationTokenSource, which OnRun disposes and clears when it ends.
 */
using System;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Net;
using System.Text.Json;
using System.Threading;
using Amazon;
using Amazon.S3;
using Amazon.S3.Model;
using Amazon.S3.Transfer;
using OBREZA.JobServer.Plugin;
using OBREZA.JobServer.Abstract;
using System.ComponentModel;

namespace OBREZA.JobServer.Modules.AWSS3
{
    public class FileCopyMoveToS3 : ModuleBase
    {
        #region IPlugin implementation

        public override string Description => @"Copies or Moves files from local location to specified AWS S3 host and folder.";

        public override string InfoURL => @"https://kb.docs.example/Q100133";
        [ParamDef("sysAWS", "The AWS S3 connection string contains the host information and authentication information for the account to use.", ModuleParameterDirection.In, 0, "AWS S3 connection", null, ParameterOptions.Required)]
        public string Connection { get; set; }

        [ParamDef("The AWS S3 bucket to retrieve data from. Can either be a general purpose or directory bucket.", ModuleParameterDirection.In, 0, "AWS S3 bucket", null, ParameterOptions.Required)]
        public string Bucket { get; set; }
        
        [ParamDef("A list of local pathnames (files) to be copied or moved to the remote FTP server. Files can be dynamically selected by using it with the `FileList` output parameter from the `[Files] Find` module.", ModuleParameterDirection.In, 0, "File source", null, ParameterOptions.Required)]
        public List<string> FileSource { get; set; }
        /// <summary>
        /// OnRun sets the upload's move flag only for ActionType.Move; every other value is treated
        /// as a copy.
        /// </summary>
        [ParamDef("COPY files or MOVE (copy, then delete source) file(s)?", ModuleParameterDirection.In, 0, "Copy or Move?", "Copy", ParameterOptions.Required)]
        public ActionType Action { get; set; }
        [ParamDef("sysAD", "Active Directory name and login credentials for account with permissions to perform the requested operation. Optional.", ModuleParameterDirection.In, 0, "Active Directory Connection", null, ParameterOptions.None)]
        public string ADConnection { get; set; }

        
        [ParamDef("The root folder on the remote server to copy files to.", ModuleParameterDirection.In, 0, "File root folder", null, ParameterOptions.None)]
        public string FileRootFolder { get; set; }
        [ParamDef("Option to determine if subfolder structure from source should be replicated.", ModuleParameterDirection.In, 0, "Replicate subfolders?", "False", ParameterOptions.Required)]
        public bool ReplicateSubfolders { get; set; }
        [ParamDef("Option to ignore copying eligible file(s) that already exist on the destination if file size is same.", ModuleParameterDirection.In, 0, "Ignore if same size?", "False", ParameterOptions.Required)]
        public bool IgnoreIfSameSize { get; set; }
        
        [ParamDef("The level of execution detail you want to appear in the log.", ModuleParameterDirection.In, 0, "Log output level", "Minimal", ParameterOptions.Required)]
        public OutputLevel LogOutputLevel { get; set; }

        /// <summary>
        /// OnRun resets this to an empty list at the start and replaces it only after the upload
        /// returns, so early returns and later failures leave it empty.
        /// </summary>
        [ParamDef("List of pathnames (files) that were copied or moved.", ModuleParameterDirection.Out, 0, "Processed file list", null, ParameterOptions.Required)]
        public List<string> FileList { get; set; }

        #endregion IPlugin implementation

        /// <summary>
        /// OnRun reads its token and Stop cancels it. It is created once with the instance and set
        /// to null in OnRun's finally, so each instance supports a single run.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();

        public FileCopyMoveToS3()
            : base("FileCopyMoveToS3", "AWS", "Copy/Move files to S3", null, Guid.Parse("A5BAEEA0-0890-4419-90A8-30BEE7830EAF"))
        {
        }

        public override ModuleRunResult OnRun()
        {
            // Declared outside the try so the finally block can dispose it; it is still null if
            // validation fails before the helper is built, hence the null-conditional Dispose.
            S3Helper s3 = null;
            // Set through UploadFiles' out parameter; it stays false if the upload never runs.
            var hadWarnings = false;

            try
            {
                SetMessage("Initializing...");

                // Initialize output variables
                FileList = new List<string>();
                // Log parameters and assembly version.
                ActivityLog.LogParametersAndAssemblyInfo(LogOutputLevel);
                
                if (string.IsNullOrEmpty(Connection))
                {
                    var message = @"Parameter ""Connection"" must be a valid AWS S3 connection string.";
                    SetMessage(message);
                    ActivityLog.SetError("Bad or missing parameter", message);
                    return new ModuleRunResult() { Outcome = ExecutionOutcome.Failure, Message = "One or more parameters are incorrect." };
                }

                // The parsed lookup must contain accesskey and secretkey, while region is
                // optional.
                var connectionParameters = ParameterCollection.ParseConnectionString(Connection, "AWS S3 Connection");

                if (!connectionParameters.TryGetValue("accesskey", out var key))
                {
                    var message = @"Parameter ""Connection"" must contain a valid AWS S3 access key.";
                    SetMessage(message);
                    ActivityLog.SetError("Bad or missing parameter", message);
                    return new ModuleRunResult() { Outcome = ExecutionOutcome.Failure, Message = "One or more parameters are incorrect." };
                }

                if (!connectionParameters.TryGetValue("secretkey", out var secret))
                {
                    var message = @"Parameter ""Connection"" must contain a valid AWS S3 secret key.";
                    SetMessage(message);
                    ActivityLog.SetError("Bad or missing parameter", message);
                    return new ModuleRunResult() { Outcome = ExecutionOutcome.Failure, Message = "One or more parameters are incorrect." };
                }

                if (string.IsNullOrEmpty(Bucket))
                {
                    var message = @"Parameter ""Bucket"" must contain a valid AWS S3 bucket.";
                    SetMessage(message);
                    ActivityLog.SetError("Bad or missing parameter", message);
                    return new ModuleRunResult() { Outcome = ExecutionOutcome.Failure, Message = "One or more parameters are incorrect." };
                }

                // The BasePath of FileGroups is passed to the upload alongside the expanded file
                // list.
                var fileGroups = new FileGroups(FileSource);
                var allFiles = fileGroups.GetAllFiles();

                // A null list makes this comparison false, so only a non-null empty list ends the
                // step early, and it does so with Success.
                if (allFiles?.Count == 0)
                {
                    // No work to do; guess we're done early!  :)
                    SetMessage("Step has no files to process.");
                    return new ModuleRunResult() { Outcome = ExecutionOutcome.Success, Message = "Step has no files to process." };
                }

                var resultList = new List<string>();
                // If this returns null, the null-conditional accesses below pass null domain, user
                // name and password to Impersonate.
                var aduser = ActiveDirectoryUtils.BuildActiveDirectoryUser(ADConnection);

                // The helper's construction and the whole upload happen while the impersonation
                // object is alive; the scope ends before FileList is built.
                using (var impersonate = new Impersonate(aduser?.Domain, aduser?.Username, aduser?.Password))
                {
                    // The result is ignored, so a missing region leaves the variable at its
                    // default and that value goes to the helper.
                    connectionParameters.TryGetValue("region", out var region);

                    s3 = new S3Helper(this, key, secret, region, Bucket);

                    resultList = s3.UploadFiles(
                        allFiles,
                        fileGroups.BasePath,
                        FileRootFolder,
                        ReplicateSubfolders,
                        IgnoreIfSameSize,
                        Action == ActionType.Move,
                        out hadWarnings,
                        _cancellationTokenSource.Token);
                }


                // Built from the results and the still-referenced helper after the impersonation
                // scope has closed, but before finally disposes the helper.
                FileList = new AWSFileGroups(resultList, s3).ToJsonList();

                // Checked after the upload, so a Stop during the transfer gives Aborted even
                // though FileList already holds the processed files.
                if (_cancellationTokenSource?.IsCancellationRequested ?? false)
                {
                    return new ModuleRunResult(ExecutionOutcome.Aborted, "Stopped at user request.");
                }

                // Example: Copy with 3 results gives "Uploaded 3 files to remote."; Move with 3
                // gives "Moved 3 files to remote."
                var moveOrCopy = Action == ActionType.Copy ? "Uploaded" : "Moved";

                // Warnings from the upload make the outcome Aborted rather than Success, while
                // still reporting the processed count.
                if (hadWarnings)
                {
                    var message = $"{moveOrCopy} {resultList.Count} files to remote with warnings.";
                    SetMessage(message);
                    return new ModuleRunResult(ExecutionOutcome.Aborted, message);
                }

                var msg = $"{moveOrCopy} {resultList.Count} files to remote.";
                SetMessage(msg);
                return new ModuleRunResult(ExecutionOutcome.Success, msg);

            }
            catch (AmazonS3Exception ex) when (ex.StatusCode == HttpStatusCode.Forbidden)
            {
                // Instead of ex.Message we print our own message
                SetMessage("Access denied. Check IAM user permissions or bucket policy.");
                // Reached only for HTTP 403; the exception itself still goes to the activity log.
                ActivityLog.SetError("Access denied. Check IAM user permissions or bucket policy.", ex, true);
                return new ModuleRunResult(ExecutionOutcome.Failure, "Step failed; an error occurred.");
            }
            catch (AmazonS3Exception ex)
            {
                // Any other S3 error lands here; the 403 clause must stay above, because the first
                // matching catch wins.
                SetMessage("Error accessing bucket.");
                ActivityLog.SetError("Error accessing bucket.", ex, true);
                return new ModuleRunResult(ExecutionOutcome.Failure, "Step failed; an error occurred.");
            }
            catch (Exception ex)
            {
                // A wrapped task cancellation is recognised only by this exact inner message text;
                // anything else is logged as a failure.
                if (ex.InnerException?.Message == @"A task was canceled.")
                {
                    SetMessage(@"Operation was canceled.");
                    return new ModuleRunResult(ExecutionOutcome.Aborted, "Stopped at user request.");
                }

                ActivityLog.SetError(null, ex, true);
                SetMessage(@"An error occurred: " + ex.Message);
                return new ModuleRunResult(ExecutionOutcome.Failure, "Step failed; an error occurred.");
            }
            finally
            {
                // Nulling after Dispose makes a later Stop skip the source through its
                // null-conditional Cancel.
                _cancellationTokenSource.Dispose();
                _cancellationTokenSource = null;

                s3?.Dispose();
            }
        }

        /// <summary>
        /// Only Move changes behaviour: it sets the move flag passed to UploadFiles and selects the
        /// "Moved" wording.
        /// </summary>
        public enum ActionType
        {
            Copy,
            Move
        }

        #region IModule implementation

        public override bool Stop()
        {
            try
            {
                // Cancel can throw if OnRun's finally has just disposed the source; the catch
                // swallows that, so Stop still returns true.
                _cancellationTokenSource?.Cancel();
            }
            catch
            {
                // ignored
            }

            // I'm returning true here based on the assumption that if
            // OnStop() returns false, that OnRun() will continue to
            // run.  That's not the case. Instead OnRun() must respond
            // by gracefully leaving the Method and it's the caller's
            // responsibility to handle whether the module has stopped
            // or not.

            return true;
        }

        #endregion IModule implementation
    }
}
