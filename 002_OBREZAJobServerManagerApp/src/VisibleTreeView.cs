/*
 * Hides tree nodes by detaching them from their parent collection while remembering that parent,
 * and shows them again by reinserting them into that parent, or into the root, in text order.
 * VisibleTreeNode holds the visibility flag and the remembered parent, and VisibleTreeView
 * performs the detach and reinsert.
 */
using System.Windows.Forms;

namespace OBREZA.JobServer.Manager.App
{
    public class VisibleTreeNode : TreeNode
    {
        // Property to track visibility state
        public bool Visible { get; set; } = true;

        // Store original parent for efficient reinsertion
        internal TreeNode OriginalParent
        {
            get;
            set;
        }

        public VisibleTreeNode(string text, int imageIndex, int selectedImageIndex)
            : base(text, imageIndex, selectedImageIndex) { }
    }

    public class VisibleTreeView : TreeView
    {
        // Method to set visibility of a node
        public void SetNodeVisible(VisibleTreeNode node, bool visible)
        {
            // Does nothing when the state is unchanged, so repeated calls never detach or add a
            // node twice.
            if (node.Visible != visible)
            {
                node.Visible = visible;

                if (visible)
                {
                    ShowNode(node);
                }
                else
                {
                    HideNode(node);
                }
            }
        }

        // Update node visibility when node is already in tree
        internal void UpdateNodeVisibility(VisibleTreeNode node)
        {
            // Applies the stored flag without checking for a change, and ShowNode's guard prevents
            // a second insert.
            if (node.Visible)
            {
                ShowNode(node);
            }
            else
            {
                HideNode(node);
            }
        }

        // Hide node by removing from parent
        private void HideNode(VisibleTreeNode node)
        {
            if (node.Parent != null)
            {
                // The parent is saved before removal because Parent becomes null once the node
                // leaves the collection.
                node.OriginalParent = node.Parent;
                node.Parent.Nodes.Remove(node);
            }
            else
            {
                node.OriginalParent = null;
                Nodes.Remove(node);
            }
        }

        private void ShowNode(VisibleTreeNode node)
        {
            // Skip if already visible
            if (node.Parent != null || Nodes.Contains(node))
            {
                return;
            }

            // Try to restore to original parent or add to root
            TreeNodeCollection targetCollection = node.OriginalParent != null
                ? node.OriginalParent.Nodes
                : Nodes;

            if (targetCollection?.Count > 0)
            {
                // Every sibling must be a VisibleTreeNode or the cast throws. The node goes before
                // the first sibling whose text sorts after it: with siblings Alpha and Gamma, Beta
                // is inserted at Gamma's index 1. Returning right after the insert ends the
                // enumeration of the changed collection.
                foreach (VisibleTreeNode treeNode in targetCollection)
                {
                    if (string.Compare(treeNode.Text, node.Text) > 0)
                    {
                        targetCollection.Insert(treeNode.Index, node);
                        return;
                    }
                }
            }

            // Appended at the end when the collection is empty or no sibling sorts after the node.
            targetCollection.Add(node);
        }
    }
}
