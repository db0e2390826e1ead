/*
 * Tracks the connected job servers and a cached ServerInfoEx for each one, and raises
 * JobServerEvent when a server is added, selected, updated or removed. Add checks version
 * compatibility and duplicate machines before it registers a server. Disconnect and the
 * unexpected-disconnect path close the MDI child forms bound to that server, then drop it from
 * both collections. The remaining methods wrap job and group operations: they call the server's
 * Jobs, Groups and Triggers APIs, open dialogs or MDI forms through frmMain, and call Updated so
 * listeners refresh. frmMain must be assigned before any method that touches forms runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json;
using OBREZA.JobServer.Abstract;
using OBREZA.JobServer.Api;
using OBREZA.JobServer.Manager.App.Forms;
using OBREZA.JobServer.Model;

namespace OBREZA.JobServer.Manager.App
{
    internal class ServerConnections
    {
        /// <summary>
        /// _jobServers keeps connection order and _siDict holds the cached info for each server;
        /// Add and Disconnect always change both together.
        /// </summary>
        private readonly List<Api.JobServer> _jobServers = new();
        private readonly Dictionary<Api.JobServer, ServerInfoEx> _siDict = new();

        /// <summary>
        /// Returns a fresh copy, so callers can enumerate it while servers are added or removed.
        /// </summary>
        public IReadOnlyCollection<Api.JobServer> JobServers => _jobServers.ToList();

        public bool IsEmpty => (_jobServers.Count == 0);

        public event EventHandler<JobServerEventArgs> JobServerEvent;

        /// <summary>
        /// Number of attached handlers, or 0 when none is subscribed.
        /// </summary>
        public int JobServerEventListenerCount => JobServerEvent?.GetInvocationList()?.Length ?? 0;

        public frmMain frmMain { get; set; }

        public bool FormIsOpen<T>() where T : Form
        {
            // Compares exact runtime types, so a form that derives from T does not count.
            return frmMain.MdiChildren.Any(x => (x.GetType() == typeof(T)));
        }

        public void Add(Api.JobServer jobServer, ServerInfoEx si)
        {
            // Ensure the versions are compatible: same major, minor can differ (with warning later)
            Utils.ParseVersion(si.Version, out var major, out var minor, out _, out _);
            // The app version is parsed the same way as the server version. For example, app 3.2
            // against server 4.0 fails the major check and returns, while app 3.2 against server
            // 3.5 only shows a warning.
            var appVersion = Utils.AppVersion;
            Utils.ParseVersion(appVersion, out var appMajor, out var appMinor, out _, out _);
            // A major mismatch returns before any collection is touched, so the server is never
            // registered.
            if (appMajor != major)
            {
                var msg = string.Format("The application version ({0}) differs from the server version ({1}) in their major version numbers ({2} vs {3})."
                    + Environment.NewLine + Environment.NewLine
                    + "JobServer.NET can only connect if these major version numbers are the same.",
                    appVersion,
                    si.Version,
                    appMajor,
                    major
                );
                Utils.ShowError(msg, caption: "Unable to Connect");
                return;
            }
            // A minor mismatch only warns; execution continues to the duplicate check and the
            // server is still added.
            if (appMinor != minor)
            {
                var msg = string.Format("The application version ({0}) differs from the server version ({1}) in their minor version numbers ({2}.{3} vs {4}.{5})."
                    + Environment.NewLine + Environment.NewLine
                    + "The connection is OK, this is just a warning."
                    + Environment.NewLine + Environment.NewLine
                    + "Go to \"Help / Online Documentation\" in the main menu for more information.",
                    appVersion,
                    si.Version,
                    appMajor,
                    appMinor,
                    major,
                    minor
                );
                Utils.ShowWarning(msg, caption: "Different Minor Version");
            }

            // Ensure this job server is not already in our list
            {
                // Duplicates are matched by MachineName, not by JobServer reference, so a second
                // connection to the same machine is caught even if it was entered under another
                // name. The existing server is re-selected and the new jobServer is not stored.
                var js = _siDict.FirstOrDefault(x => x.Value.MachineName == si.MachineName).Key;
                if (js is not null)
                {
                    Utils.ShowInfo("Job Server " + si.RootName + " is already connected.", "Connect");
                    JobServerEvent(this, new JobServerEventArgs(js, JobServerEventType.Selected, null));
                    return;
                }
            }

            // Both collections are filled before Added is raised, so handlers can already call
            // GetServerInfo for the new server.
            _jobServers.Add(jobServer);
            _siDict.Add(jobServer, si);
            JobServerEvent(this, new JobServerEventArgs(jobServer, JobServerEventType.Added, null));
        }

        /// <summary>
        /// Servers that are not in the cache are ignored. With prompt true, the user must confirm,
        /// and each open form for this server is then asked to close. The first refusal aborts the
        /// whole disconnect, although forms that already closed stay closed. With prompt false, no
        /// forms are consulted.
        /// </summary>
        public void Disconnect(Api.JobServer jobServer, bool prompt = true)
        {
            if (jobServer is not null)
            {
                if (!_siDict.TryGetValue(jobServer, out var si))
                {
                    return;
                }
                // Falls back to generic wording when the cached info is null.
                var msg = "Are you sure you want to disconnect from " + (si?.RootName ?? "this server") + "?";
                if (!prompt || Utils.UserConfirmed(msg, "Disconnect?", false))
                {
                    var closeRefused = false;
                    if (prompt)
                    {
                        // The cast in foreach requires every MDI child to derive from FormBase;
                        // any other form type throws InvalidCastException.
                        foreach (FormBase f in frmMain.MdiChildren)
                        {
                            if (f.JobServer == jobServer)
                            {
                                if (!f.CloseIfUserAllows())
                                {
                                    closeRefused = true;
                                    break;
                                }
                            }
                        }
                    }
                    if (!closeRefused)
                    {
                        // The server is disconnected first, and Removed is raised only after both
                        // collections drop it, so handlers no longer see it in JobServers.
                        jobServer.Disconnect();
                        _jobServers.Remove(jobServer);
                        _siDict.Remove(jobServer);
                        JobServerEvent(this, new JobServerEventArgs(jobServer, JobServerEventType.Removed, null));
                    }
                }
            }
        }

        public void Updated(Api.JobServer jobServer)
        {
            // Lets listeners refresh their views of this server after a change.
            JobServerEvent(this, new JobServerEventArgs(jobServer, JobServerEventType.Updated, null));
        }

        public void ServerWasUnexpectedlyDisconnected(Api.JobServer jobServer)
        {
            // Let any windows currently editing something know that the
            // server is no longer connected.
            if (jobServer is not null)
            {
                // Each form bound to the lost server is flagged and closed without asking the
                // user. Exceptions are swallowed so one failing form does not stop the rest.
                foreach (FormBase f in frmMain.MdiChildren)
                {
                    if (f.JobServer == jobServer)
                    {
                        try
                        {
                            f.EncounteredAuthOrConnectError = true;
                            Utils.CloseForm(f, false);
                        }
                        catch
                        {
                            // Do not propagate exceptions from old code execution.
                        }
                    }
                }
                // prompt false skips confirmation and the per-form close requests, since those
                // forms were already closed above.
                Disconnect(jobServer, false);
            }
        }

        /// <summary>
        /// Throws when the server is not cached. With forceRefresh, fresh info is fetched from the
        /// server, the user's entered name is kept, and the cache entry is replaced so later calls
        /// see the new offset.
        /// </summary>
        public ServerInfoEx GetServerInfo(Api.JobServer jobServer, bool forceRefresh = false)
        {
            if (!_siDict.TryGetValue(jobServer, out ServerInfoEx si))
            {
                throw new Exception("Job Server not found in cached dictionary");
            }

            if (forceRefresh)
            {
                // Update, so if the tz offset changes we can see it.
                si = new ServerInfoEx(jobServer.GetInfo(), si.ServerNameEnteredByUser);
                _siDict[jobServer] = si;
            }

            return si;
        }

        public string FormatTimezoneOffset(Api.JobServer jobServer)
        {
            var si = GetServerInfo(jobServer);
            return si?.TimeZoneOffset.FormatTimeZoneOffset();
        }

        public string FormatDateTime(Api.JobServer jobServer, DateTime dt)
        {
            var to = FormatTimezoneOffset(jobServer);
            // Formats as year-month-day with 24-hour time, and appends the offset in parentheses
            // only when it is not blank.
            return dt.ToString("yyyy-MM-dd HH:mm:ss") + (string.IsNullOrWhiteSpace(to) ? "" : " (" + to + ")");
        }

        public string RootName(Api.JobServer jobServer)
        {
            // Returns an empty string rather than null when the cached info has no value.
            return GetServerInfo(jobServer)?.RootName ?? "";
        }

        public void CreateNewJobDefinition(Api.JobServer jobServer, long? groupId = null)
        {
            // Id 0 with a group id opens a new, unsaved definition placed in that group, and
            // frmMain supplies the starting name.
            frmMain.LaunchMDI<frmJobDefinition>(jobServer, () => new frmJobDefinition(jobServer, 0, groupId, null, frmMain.DetermineNameForNewJobDefinition()));
        }

        public void CreateNewJobDefinitionGroup(Api.JobServer jobServer)
        {
            using (var dlg = new dlgNewGroup(jobServer))
            {
                frmMain.LaunchModal(dlg);
            }
        }

        public void DeleteJobDefinition(Api.JobServer jobServer, long id, bool prompt = true)
        {
            // A missing job shows an error before the connection check runs. IsConnected reports
            // its own error, and Updated fires only when a delete actually happens.
            var job = jobServer.Jobs.FindById(id);
            if (job is null)
            {
                Utils.ShowError(string.Format("Job id \"{0}\" not found", id), "Delete Job");
                return;
            }
            if (IsConnected(jobServer))
            {
                if (!prompt || Utils.UserConfirmed("Are you sure you want to delete \"" + job.Name + "\"?", "Delete Job?", false))
                {
                    jobServer.Jobs.Delete(id);
                    Updated(jobServer);
                }
            }
        }
        public void DeleteJobDefinitionGroup(Api.JobServer jobServer, long groupId, bool prompt = true)
        {
            // First assure we can access it before even asking the question.
            var group = jobServer.Groups.FindById(groupId);
            if (group is null)
            {
                Utils.ShowError(string.Format("Group id \"{0}\" not found", groupId), "Delete Group");
                return;
            }

            // Collects the jobs that belong to this group, which decides between a simple
            // confirmation and the delete-group dialog.
            var existingJobsList = jobServer.Jobs.ListAll()
                .Where(x => x.GroupId == groupId)
                .ToList();

            // If we have no jobs, this is easy.
            if (existingJobsList.Count == 0)
            {
                if (!prompt || Utils.UserConfirmed("Are you sure you want to delete \"" + group.Caption + "\"?", "Delete Group?", false))
                {
                    jobServer.Groups.Delete(group.Id);
                    Program.ServerConnections.Updated(jobServer);
                }
                return;
            }

            using (var dlg = new dlgDeleteGroup(group.Caption, existingJobsList.Count))
            {
                if (frmMain.LaunchModal(dlg) == DialogResult.Yes)
                {
                    // The token goes to BeginEdit by ref, and the same variable carries over from
                    // one job to the next within the loop.
                    var lockToken = new Guid();
                    foreach (var job in existingJobsList)
                    {
                        // The dialog's choice applies to every job: either all are deleted, or all
                        // are ungrouped. The group itself is deleted only after every job has been
                        // handled.
                        if (dlg.DeleteJobs)
                        {
                            // If we're deleting them, no point in moving them around first.
                            jobServer.Jobs.Delete(job.Id);
                        }
                        else
                        {
                            // Pretend it's newly imported, so that it removes the group id.
                            var jdto = new JobDtoForAddOrUpdate(jobServer.Jobs.BeginEdit(job.Id, ref lockToken));
                            jdto.GroupId = null;
                            jobServer.Jobs.CommitEdit(job.Id, jdto, lockToken);
                        }
                    }
                    jobServer.Groups.Delete(group.Id);
                    Program.ServerConnections.Updated(jobServer);
                }
            }
        }

        public void DuplicateJobDefinition(Api.JobServer jobServer, long id)
        {
            var job = jobServer.Jobs.FindById(id);

            // Works on a copy, so changing the name does not alter the cached job object.
            var newJob = Utils.CopyObject<JobDtoForView>(job);

            // Take care of the various duplicate name issues.
            jobServer.Jobs.FixupImportedOrDuplicatedJob(jobServer, newJob);

            // Give them a starting point for the name that has Copy in it ... we'll go to the
            // edit form with a 0 id so that it'll be a new record, but copy values from the
            // passed in object ...
            newJob.Name += " - Copy";
            // forceNewForm opens a separate window even when another definition form for this
            // server is already open.
            frmMain.LaunchMDI<frmJobDefinition>(jobServer, () => new frmJobDefinition(jobServer, 0, null, newJob), forceNewForm: true);
        }

        public void EditJobDefinition(Api.JobServer jobServer, long id)
        {
            // Editing passes an identifier built from the server and job id to LaunchMDI, which
            // the create and duplicate paths do not.
            frmMain.LaunchMDI<frmJobDefinition>(jobServer, () => new frmJobDefinition(jobServer, id), new JobUniqueIdentifier(jobServer, id));
        }

        internal void EnableDisableJob(Api.JobServer jobServer, long id, bool enable)
        {
            // A failed trigger check skips Enable and shows an error, but Updated still fires in
            // both branches.
            if (enable)
            {
                // May need a trigger change first:
                if (JobCanBeEnabled(jobServer, id))
                {
                    jobServer.Jobs.Enable(id);
                }
            }
            else
            {
                jobServer.Jobs.Disable(id);
            }
            Program.ServerConnections.Updated(jobServer);
        }

        internal void EnableDisableJobs(Api.JobServer jobServer, IEnumerable<long> ids, bool enable)
        {
            // Toss the UI up:
            using (var dlg = new dlgEnableDisableJobs(jobServer, ids.ToList(), enable))
            {
                // The dialog performs the work itself; Updated is raised afterward whatever the
                // dialog's result.
                dlg.ShowDialog();
            }

            Program.ServerConnections.Updated(jobServer);
        }
        public void MoveJobDefinition(Api.JobServer jobServer, long jobId, long? groupId, out Guid lockToken, Action afterAction = null)
        {
            // BeginEdit fills the token through ref, and the out parameter hands it to the caller.
            // afterAction runs after the commit and before listeners are notified.
            lockToken = default;
            var jdto = new JobDtoForAddOrUpdate(jobServer.Jobs.BeginEdit(jobId, ref lockToken));

            jdto.GroupId = groupId;

            jobServer.Jobs.CommitEdit(jobId, jdto, lockToken);
            if (afterAction is not null)
            {
                afterAction();
            }
            Program.ServerConnections.Updated(jobServer);
        }

        public void RenameJobDefinitionGroup(Api.JobServer jobServer, long groupId)
        {
            var group = jobServer.Groups.FindById(groupId);
            if (group is null)
            {
                Utils.ShowError(string.Format("Group id \"{0}\" not found", groupId), "Rename Group");
                return;
            }

            using (var dlg = new dlgRenameGroup(jobServer, group))
            {
                frmMain.LaunchModal(dlg);
            }
        }

        public void StartJob(Api.JobServer jobServer, long id)
        {
            // Parameters are sent only when the job defines some; otherwise StartJob receives
            // null. The dialog is disposed whether or not it was shown.
            var paramDefs = jobServer.Jobs.StartParamDefs(id);
            var dlg = new dlgStartJob(jobServer, id, paramDefs);
            if (dlg is not null && dlg.OkToShow)
            {
                if (frmMain.LaunchModal(dlg) == DialogResult.OK)
                {
                    if (paramDefs is not null && paramDefs.Any())
                    {
                        jobServer.Jobs.StartJob(id, dlg.Parameters.ToList());
                    }
                    else
                    {
                        jobServer.Jobs.StartJob(id, null);
                    }
                }
            }
            dlg.Dispose();
        }

        private bool IsConnected(Api.JobServer jobServer)
        {
            // Membership is checked by reference against the connected list, and the user is told
            // when the check fails.
            if (_jobServers.FirstOrDefault(x => x == jobServer) is null)
            {
                Utils.ShowError("Job server is no longer connected.", "Not connected");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Callers can pass an already fetched trigger list to avoid fetching it again. A job with
        /// no trigger id can always be enabled; one with a trigger id needs a matching trigger.
        /// </summary>
        private bool JobCanBeEnabled(Api.JobServer jobServer, long jobId, List<ModuleDtoForView> triggers = null)
        {
            triggers = triggers ?? jobServer.Triggers.ListAll();
            var job = jobServer.Jobs.FindById(jobId);
            if (job.TriggerModuleId.HasValue
                && triggers.FirstOrDefault(i => (i.Id == job.TriggerModuleId)) is null)
            {
                // Prompt:
                var msg = "This job definition's trigger is no longer valid, so it cannot be enabled.";
                Utils.ShowError(msg, job.Name + " - Trigger Not Found");
                return false;
            }
            return true;
        }
    }
}
