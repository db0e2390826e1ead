/*
 * Searches an AWS S3 bucket for objects under an optional folder, filtered by a filename pattern
 * and include and exclude regular expressions, and outputs the matches with their count. OnRun
 * checks the connection string and the bucket, lists through S3Helper.ListFilesRecursive, sorts
 * the keys, and wraps them in AWSFileGroups to produce FileList and the count. An empty result is
 * then mapped onto the configured NoFilesFoundOutcome. Stop cancels the CancellationTokenSource
 * whose token the listing receives, and OnRun disposes and clears that source when it ends. S3
 * errors are split into access denied, other bucket errors, cancellation and general failures.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using OBREZA.JobServer.Abstract;
using OBREZA.JobServer.Plugin;
using Amazon.S3;
using Amazon.S3.Model;

namespace OBREZA.JobServer.Modules.AWSS3
{
    public class FindFilesFromS3 : ModuleBase
    {
        #region IPlugin implementation

        public override string Description => @"Locates files on a remote Amazon S3 host based on the supplied criteria.";

        public override string InfoURL => @"https://kb.docs.example/Q100131";
        
        [ParamDef("sysAWS", "The AWS S3 connection string contains the host information and authentication information for the account to use.", ModuleParameterDirection.In, 0, "AWS S3 connection", null, ParameterOptions.Required)]
        public string Connection { get; set; }
        
        [ParamDef("The AWS S3 bucket to retrieve data from. Can either be a general purpose or directory bucket.", ModuleParameterDirection.In, 0, "AWS S3 bucket", null, ParameterOptions.Required)]
        public string Bucket { get; set; }

        /// <summary>
        /// Declared with the Optional direction rather than In; a blank value is passed unchanged
        /// as both folder arguments of the listing.
        /// </summary>
        [ParamDef("The folder on the remote AWS S3 Server to search. Leave blank to specify the root of the AWS S3 bucket.", ModuleParameterDirection.Optional, 0, "Search folder", null, ParameterOptions.None)]
        public string SearchFolder { get; set; }

        [ParamDef("Option to look within subfolders for eligible files.", ModuleParameterDirection.In, 0, "Include subfolders?", "False", ParameterOptions.Required)]
        public bool IncludeSubfolders { get; set; }
        
        /// <summary>
        /// FilenamePattern, IncludeRegex and ExcludeRegex are forwarded unchanged to the listing;
        /// none of them is checked here.
        /// </summary>
        [ParamDef("The base filename pattern to look for eligible files. Example: set to \"*.png\" to look only for PNG image files.", ModuleParameterDirection.In, 0, "Filename pattern", null, ParameterOptions.None)]
        public string FilenamePattern { get; set; }
        [ParamDef("Optional filter to only look for filenames matching the specified RegEx.", ModuleParameterDirection.In, 0, "Include RegEx", null, ParameterOptions.None)]
        public string IncludeRegex { get; set; }
        [ParamDef("Optional filter to ignore filenames matching the specified RegEx.", ModuleParameterDirection.In, 0, "Exclude RegEx", null, ParameterOptions.None)]
        public string ExcludeRegex { get; set; }
        /// <summary>
        /// Read only when the found count is zero, in the switch near the end of OnRun.
        /// </summary>
        [ParamDef("Normally, if no files are found, the outcome still succeeds. If an alternate outcome is desired, this behavior can be altered with this setting.", ModuleParameterDirection.In, 0, "Action when no files found", "ContinueJob", ParameterOptions.Required)]
        public JobActionOnNoFiles NoFilesFoundOutcome { get; set; }
        
        [ParamDef("The level of execution detail you want to appear in the log.", ModuleParameterDirection.In, 0, "Log output level", "Minimal", ParameterOptions.Required)]
        public OutputLevel LogOutputLevel { get; set; }
        
        [ParamDef("List of pathnames (files) that matched criteria.", ModuleParameterDirection.Out, 0, "Matched file list", null, ParameterOptions.None)]
        public List<string> FileList { get; set; }
        
        /// <summary>
        /// Set only after a completed listing; early returns, cancellation and errors leave it at
        /// its previous value.
        /// </summary>
        [ParamDef("The number of files found by the module.", ModuleParameterDirection.Out, 0, "File count found", null, ParameterOptions.None)]
        public int NumberOfFilesFound { get; set; }

        #endregion IPlugin implementation

        /// <summary>
        /// OnRun reads its token and Stop cancels it. It is created once with the instance and set
        /// to null in OnRun's finally, so each instance supports a single run.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();

        public FindFilesFromS3()
            : base("FindFilesFromS3", "AWS", "Find on S3", null, Guid.Parse("927046E4-49A5-4AEB-8426-73C69FD475E3"))
        {
        }

        public override ModuleRunResult OnRun()
        {
           
            // Declared outside the try so finally can dispose it; it stays null when validation
            // returns before the helper is built.
            S3Helper s3 = null;
            try
            {
                SetMessage("Initializing...");
                
                // Initialize output variables and log module's parameter values
                FileList = new List<string>(); 
                
                // Runs after FileList has been reset, so every later return, including parameter
                // failures, leaves an empty list rather than a stale one.
                ActivityLog.LogParametersAndAssemblyInfo(LogOutputLevel);
                
                if (string.IsNullOrEmpty(Connection))
                {
                    var message = @"Parameter ""Connection"" must be a valid AWS S3 connection string.";
                    SetMessage(message);
                    ActivityLog.SetError("Bad or missing parameter", message);
                    return new ModuleRunResult() { Outcome = ExecutionOutcome.Failure, Message = "One or more parameters are incorrect." };
                }

                // The lookup must contain accesskey and secretkey; region is read later and may be
                // absent.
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

                SetMessage("Retrieving file list from AWS S3...");
                
                // The result is ignored; a missing region leaves the variable at its default,
                // which goes to the helper unchanged.
                connectionParameters.TryGetValue("region", out var region);
                
                // No impersonation scope is opened here, unlike the upload module; the helper is
                // built directly from the connection values.
                s3 = new S3Helper(this, key, secret, region, Bucket);
                
                // SearchFolder fills both of the first two arguments, and the token lets Stop
                // interrupt the listing. The sort puts keys containing a slash before those
                // without, then orders each group by the default string comparison: b.txt,
                // a/x.txt, a.txt becomes a/x.txt, a.txt, b.txt.
                var listOfFiles = s3.ListFilesRecursive(
                        SearchFolder,
                        SearchFolder,
                        IncludeSubfolders,
                        FilenamePattern,
                        IncludeRegex,
                        ExcludeRegex,
                        _cancellationTokenSource.Token)
                    .OrderBy(s => s.Contains("/") ? 0 : 1).ThenBy(s => s)
                    .ToList();

                
                // Checked after the listing, so a Stop during it returns Aborted with FileList
                // still the empty list set at the start.
                if (_cancellationTokenSource?.IsCancellationRequested ?? false)
                {
                    return new ModuleRunResult(ExecutionOutcome.Aborted, "Stopped at user request.");
                }

                // The output list and the count both come from this object, so NumberOfFilesFound
                // matches the number in the message.
                var awsFileGroups = new AWSFileGroups(listOfFiles, s3);

                FileList = awsFileGroups.ToJsonList();
                NumberOfFilesFound = awsFileGroups.FileCount;

                SetMessage($"Found {awsFileGroups.FileCount} files on AWS S3.");

                if (awsFileGroups.FileCount == 0)
                {
                    // Both Stop cases pass an extra true that ContinueJob leaves out. A value
                    // outside the three members matches no case and falls through to the ordinary
                    // "Found 0 files" success.
                    switch (NoFilesFoundOutcome)
                    {
                        case JobActionOnNoFiles.ContinueJob:
                            return new ModuleRunResult(ExecutionOutcome.Success, "No files found, but continuing job as configured.");
                        case JobActionOnNoFiles.StopJobWithFailure:
                            // This failure is a configured outcome, not an error, so nothing is
                            // written to the error log.
                            return new ModuleRunResult(ExecutionOutcome.Failure, "No files found, stopping job with failure as configured.", true);
                        case JobActionOnNoFiles.StopJobWithSuccess:
                            return new ModuleRunResult(ExecutionOutcome.Success, "No files found, stopping job with success as configured.", true);
                    }
                }

                // Reached for any non-empty result, and for an empty one whose setting matches no
                // case.
                return new ModuleRunResult(ExecutionOutcome.Success, $"Found {awsFileGroups.FileCount} files on AWS S3.");
            }
            catch (AmazonS3Exception ex) when (ex.StatusCode == HttpStatusCode.Forbidden)
            {
                // Instead of ex.Message we print our own message
                SetMessage("Access denied. Check IAM user permissions or bucket policy.");
                // Reached only for HTTP 403; the exception still goes to the activity log while
                // the user sees the fixed text.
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
                // Cancellation that surfaces as a wrapped task cancellation is detected only by
                // this exact inner message text.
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

        /// <summary>
        /// The numbers are set explicitly, so each member keeps its value whatever the member
        /// order; each Description attribute carries a readable label for its option.
        /// </summary>
        public enum JobActionOnNoFiles
        {
            [Description("Continue Job")]
            ContinueJob = 100,
            [Description("Stop Job With Failure")]
            StopJobWithFailure = 500,
            [Description("Stop Job With Success")]
            StopJobWithSuccess = 600,
        }
    }
}
