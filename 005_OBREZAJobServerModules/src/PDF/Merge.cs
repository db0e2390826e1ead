using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using OBREZA.JobServer.Abstract;
using OBREZA.JobServer.Plugin;

namespace OBREZA.JobServer.Modules.PDF
{
  /// <summary>
  /// Job step that appends every page of each readable source PDF, in file-group order, into one
  /// new document and saves it to DestinationFilename.
  /// </summary>
  public class Merge : ModuleBase
  {
    #region Constructors
  
    public Merge()
      : base("Merge", "PDF", "Merge", null, new Guid("94226582-EFDE-44FF-8A2C-79937A7F8D9D"))
    {

    }

    #endregion

    #region Properties

    public override string Description
    {
      get { return "Merge multiple PDF documents into one."; }
    }

    public override string InfoURL
    {
      get { return "https://kb.docs.example/Q100124 "; }
    }

    [ParamDef("sysAD", "Active Directory name and login credentials for account with permissions to perform the requested operation. Optional.",
      ModuleParameterDirection.InputOutput, 0, "Active Directory connection", null, ParameterOptions.None)]
    public string ADConnection
    { get; set; }

    [ParamDef(
      "The file source is a list of one or more files, using fully qualified pathnames, such as a `FileList` output parameter from another module. A typical example being the `[Files] Find` module.",
      ModuleParameterDirection.Input, 0, "File source", null, ParameterOptions.Required)]
    public List<string> FileSource
    { get; set; }

    [ParamDef("Output file name.", ModuleParameterDirection.InputOutput, 0, "Destination filename", null, ParameterOptions.Required)]
    public string DestinationFilename
    { get; set; }

    [ParamDef("Password used to open PDF files. Leave blank when source file(s) do not use a password.", ModuleParameterDirection.InputOutput, 0, "Open password", null, ParameterOptions.None)]
    public string OpenPassword
    { get; set; }

    [ParamDef("The level of execution detail you want to appear in the log.", ModuleParameterDirection.InputOutput, 0, "Log output level", "Minimal", ParameterOptions.Required)]
    public OutputLevel LogOutputLevel
    { get; set; }

    [ParamDef("List of pathnames (files) that were processed.", ModuleParameterDirection.Output, 0, "Processed file list", null, ParameterOptions.None)]
    public List<string> FileList
    { get; set; }
    #endregion

    #region Overrides (ModuleBase)

    private bool _processHasBeenAskedToStop = false;

    /// <summary>
    /// Core functionality for the module
    /// </summary>
    public override ModuleRunResult OnRun()
    {
      // Reset on each run so a stop requested during an earlier run does not end this one at once.
      _processHasBeenAskedToStop = false;
      this.SetMessage("Initializing...");

      // Log the parameters and module information
      ActivityLog.LogParametersAndAssemblyInfo(LogOutputLevel);
      
      // Default file group is empty
      var fileGroups = new FileGroups();

      var filesProcessed = 0;
      var filesMerged = 0;

      try
      {
        if (FileSource == null)
          FileSource = new List<string>();

        // Build the file groups from the file source list
        var binaryFileGroups = new FileGroups(FileSource);
        FileList = new List<string>();

        if (binaryFileGroups.FileCount == 0)
        {
          // fileGroups is still the empty default here, so the output list is empty when there is
          // nothing to process.
          FileList = fileGroups.ToJsonList();
          var s = "Step has no files to process.";
          this.SetMessage(s);
          ActivityLog.Add(s);
          return new ModuleRunResult { Outcome = ExecutionOutcome.Success, Message = s };
        }

        ActivityLog.Add(string.Format("Processing {0} input file(s).", binaryFileGroups.FileCount));
        
        // Build optional impersonation object
        var adObj = ActiveDirectoryUtils.BuildActiveDirectoryUser(ADConnection);
        // With no username in ADConnection the Impersonate constructor returns early and the merge
        // runs under the current identity.
        using (var impersonation = new Impersonate(adObj?.Domain, adObj?.Username, adObj?.Password))
        {
          if (impersonation != null && !string.IsNullOrEmpty(impersonation.ImpersonatedUsername))
          {
            ActivityLog.Add("Using ADConnection with username:" + impersonation.ImpersonatedUsername);
          }
          PdfDocument outputDoc = null;
          try
          {
            outputDoc = new PdfDocument();


            foreach (var group in binaryFileGroups.Groups)
            {
              // Stop is checked per group and again per file, so a request takes effect before the
              // next file is opened, never in the middle of one.
              if (_processHasBeenAskedToStop) break;

              // A missing folder is only a warning; its files are skipped and the remaining groups
              // are still merged.
              if (!Directory.Exists(group.Path))
              {
                ActivityLog.SetWarning("Unable to find source folder \"" + group.Path + "\", skipping any files in it.");
                continue;
              }
              // Catalog files to select
              foreach (var file in group.Files.Select(f => f.FullName))
              {
                // skip this logging at minimal logging
                if (LogOutputLevel >= OutputLevel.Best)
                  ActivityLog.Add("Processing source file: \"" + file + "\"");

                // Counted before the stop check and before the append, so a file that fails to
                // open is still counted as processed but not as merged.
                filesProcessed++;
                if (_processHasBeenAskedToStop) break;

                // catch err, and log
                try
                {
                  // One bad file is logged and skipped; the output document keeps whatever pages
                  // were already added.
                  AppendPdf(outputDoc, file, OpenPassword);
                  filesMerged++;
                  fileGroups.AddFile(file, group.Path);
                }
                catch (Exception ex)
                {
                  // throw out log error, and continue with other files
                  ActivityLog.SetError("Unable to process file: \"" + file + "\"", ex, true);
                }
              }
            }

            // Save the merged document unless a stop was requested.
            if (!_processHasBeenAskedToStop)
            {
              ActivityLog.Add("Saving merged PDF to output file: \"" + DestinationFilename + "\"");
              // Runs even when no file merged, so a failed batch may still write an empty output
              // document.
              outputDoc.Save(DestinationFilename);
            }
          }
          finally
          {
            // This is done to make sure files aren't left openned (esp in failure...)
            if (outputDoc != null)
            {
              // Runs in finally so the output document is released even when saving throws.
              outputDoc.Close();
              outputDoc.Dispose();
            }
            outputDoc = null;
          }
        }
        // Set from the files that were merged.
        FileList = fileGroups.ToJsonList();
        
        if (_processHasBeenAskedToStop)
        {
          string msg = ("Stopped at user request.");
        
          SetMessage(msg);
          ActivityLog.SetWarning(msg);

          // A stopped run discards the merged pages without saving and reports partial success.
          return new ModuleRunResult { Outcome = ExecutionOutcome.PartialSuccess, Message = "Stopped at user request." };
        }

        string msg2 = string.Format("{0} source file(s), {1} merged", filesProcessed, filesMerged);
        SetMessage(msg2);
        ActivityLog.Add(msg2);

        return new ModuleRunResult { Outcome = ExecutionOutcome.Success, Message = msg2 };
      }
      catch (Exception e)
      {
        // Exception would indicate a failure due to unexpected behavior, such as to resolve a file location, permissions issue, etc. - has nothing to do with source materials.
        ActivityLog.SetError(null, e, true);
        // Reached for failures outside single-file processing, such as impersonation or saving the
        // output.
        return new ModuleRunResult { Outcome = ExecutionOutcome.Failed, Message = "Step failed; an error occurred." };
      }
    }

    public override bool Stop()
    {
      // Only sets a flag; the running merge sees it at its next check.
      _processHasBeenAskedToStop = true;
      return true;
    }

    /// <summary>
    /// Appends the contents of the specified file to the output document.
    /// </summary>
    private void AppendPdf(PdfDocument outputDoc, string filePath, string openPassword)
    {
      PdfDocument inputDocument = null;
      try
      {
        // Open with the password when one is given
        if (!string.IsNullOrEmpty(openPassword))
        {
          // Import mode lets pages be copied into another document; a blank password means the
          // file is opened without one.
          inputDocument = PdfReader.Open(filePath, openPassword, PdfDocumentOpenMode.Import);
        }
        else
        {
          inputDocument = PdfReader.Open(filePath, PdfDocumentOpenMode.Import);
        }

        // Iterate the pages, adding the pages to the output document.
        foreach (PdfPage page in inputDocument.Pages)
        {
          outputDoc.AddPage(page);
        }
      }
      finally
      {
        // This is done to make sure files aren't left openned (esp in failure...)
        if (inputDocument != null)
        {
          // Closing each source right after copying keeps only one input file open at a time.
          inputDocument.Close();
          inputDocument.Dispose();
        }
        inputDocument = null;
      }
    }
    #endregion
  }
}
