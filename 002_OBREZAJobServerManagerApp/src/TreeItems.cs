using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using OBREZA.JobServer.Model;

namespace OBREZA.JobServer.Manager.App
{
    /// <summary>
    /// What a node of the main window's tree stands for: a server, a group or a job. Each node is
    /// a VisibleTreeNode whose Tag is its item. The image indexes follow the image list that
    /// frmMain.InitControls builds.
    /// </summary>
    public abstract class TreeItemBase
    {
        protected const int ImageServer = 0;
        protected const int ImageJobEnabled = 1;
        protected const int ImageJobDisabled = 2;
        protected const int ImageJobError = 3;
        protected const int ImageGroup = 4;

        /// <summary>
        /// The server the item belongs to; a server item is its own.
        /// </summary>
        public TreeJobServer TreeJobServer { get; protected set; }

        public abstract long Id { get; }

        /// <summary>
        /// The group a new or moved job goes into here; null for ungrouped.
        /// </summary>
        public abstract long? GroupId { get; }

        public abstract string Name { get; }

        public abstract TreeNode MakeTreeNode();

        protected VisibleTreeNode MakeNode(int imageIndex)
        {
            return new VisibleTreeNode(Name, imageIndex, imageIndex) { Tag = this };
        }

        /// <summary>
        /// The ids of the expanded group nodes, at any depth.
        /// </summary>
        public static List<long> GetExpandedIds(TreeNodeCollection nodes)
        {
            var ids = new List<long>();
            foreach (TreeNode node in nodes)
            {
                if (node.IsExpanded && node.Tag is TreeGroup group)
                {
                    ids.Add(group.Id);
                }
                ids.AddRange(GetExpandedIds(node.Nodes));
            }
            return ids;
        }

        public static void ExpandIds(TreeNodeCollection nodes, List<long> ids)
        {
            foreach (TreeNode node in nodes)
            {
                if (node.Tag is TreeGroup group && ids.Contains(group.Id))
                {
                    node.Expand();
                }
                ExpandIds(node.Nodes, ids);
            }
        }
    }

    /// <summary>
    /// A connected server with its groups, jobs and macros, read from the server when made.
    /// </summary>
    public class TreeJobServer : TreeItemBase
    {
        public TreeJobServer(OBREZA.JobServer.Api.JobServer jobServer)
        {
            TreeJobServer = this;
            JobServer = jobServer;
            ServerInfo = Program.ServerConnections.GetServerInfo(jobServer);
            Jobs = jobServer.Jobs.ListAll().OrderBy(x => x.Name).Select(x => new TreeJob(this, x)).ToList();
            Groups = jobServer.Groups.ListAll().OrderBy(x => x.Caption)
                .Select(x => new TreeGroup(this, x, Jobs.Where(j => j.Dto.GroupId == x.Id).ToList())).ToList();
            Macros = jobServer.Macros.ListAll();
        }

        /// <summary>
        /// Set to null once the server is disconnected.
        /// </summary>
        public OBREZA.JobServer.Api.JobServer JobServer { get; set; }

        public ServerInfoEx ServerInfo { get; }

        /// <summary>
        /// Every job of the server, grouped or not.
        /// </summary>
        public List<TreeJob> Jobs { get; }

        public List<TreeGroup> Groups { get; }

        public List<MacroDescriptionDtoForView> Macros { get; }

        /// <summary>
        /// A server has one item, so its id is fixed; it is positive so a saved selection of the
        /// server can be restored.
        /// </summary>
        public override long Id => 1;

        public override long? GroupId => null;

        public override string Name => ServerInfo.RootName;

        /// <summary>
        /// The groups, each with its jobs, then the jobs that are in no group.
        /// </summary>
        public override TreeNode MakeTreeNode()
        {
            var node = MakeNode(ImageServer);
            foreach (var group in Groups)
            {
                node.Nodes.Add(group.MakeTreeNode());
            }
            foreach (var job in Jobs.Where(j => !Groups.Any(g => g.Id == j.Dto.GroupId)))
            {
                node.Nodes.Add(job.MakeTreeNode());
            }
            return node;
        }

        /// <summary>
        /// Items made at different times for the same connection are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is TreeJobServer other && ReferenceEquals(other.JobServer, JobServer);
        }

        public override int GetHashCode()
        {
            return JobServer?.GetHashCode() ?? 0;
        }
    }

    public class TreeGroup : TreeItemBase
    {
        private readonly GroupDtoForView _group;

        public TreeGroup(TreeJobServer treeJobServer, GroupDtoForView group, List<TreeJob> jobs)
        {
            TreeJobServer = treeJobServer;
            _group = group;
            Jobs = jobs;
        }

        public List<TreeJob> Jobs { get; }

        public override long Id => _group.Id;

        public override long? GroupId => _group.Id;

        public override string Name => _group.Caption;

        public override TreeNode MakeTreeNode()
        {
            var node = MakeNode(ImageGroup);
            foreach (var job in Jobs)
            {
                node.Nodes.Add(job.MakeTreeNode());
            }
            return node;
        }
    }

    public class TreeJob : TreeItemBase
    {
        public TreeJob(TreeJobServer treeJobServer, JobDtoForView dto)
        {
            TreeJobServer = treeJobServer;
            Dto = dto;
        }

        public JobDtoForView Dto { get; }

        public override long Id => Dto.Id;

        public override long? GroupId => Dto.GroupId;

        public override string Name => Dto.Name;

        /// <summary>
        /// The icon shows enabled, disabled or in error; a job in error is drawn in red and its
        /// tooltip is its description.
        /// </summary>
        public override TreeNode MakeTreeNode()
        {
            var node = MakeNode(Dto.HasErrors ? ImageJobError : Dto.IsEnabled ? ImageJobEnabled : ImageJobDisabled);
            node.ForeColor = Dto.HasErrors ? ColorScheme.TreeError : ColorScheme.TreeNormal;
            node.ToolTipText = Dto.Description;
            return node;
        }
    }
}
