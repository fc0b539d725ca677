// Stand-in for SIL.FieldWorks.Common.Controls.TriStateTreeView, which no package registry serves:
// a TreeView whose nodes are unchecked, checked or grey-checked (some children checked). A node's
// state is kept in its StateImageIndex, which also picks the box drawn beside it.
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SIL.FieldWorks.Common.Controls
{
    public class TriStateTreeView : TreeView
    {
        public enum CheckState
        {
            Unchecked = 0,
            Checked = 1,
            GrayChecked = 2
        }

        public TriStateTreeView()
        {
            StateImageList = new ImageList();
            foreach (CheckState state in new[] { CheckState.Unchecked, CheckState.Checked, CheckState.GrayChecked })
            {
                StateImageList.Images.Add(DrawBox(state));
            }
        }

        public CheckState GetChecked(TreeNode node)
        {
            return node.StateImageIndex > 0 ? (CheckState)node.StateImageIndex : CheckState.Unchecked;
        }

        /// <summary>
        /// Gives the node and all of its children the state, brings each parent up to date from its
        /// children, then raises AfterCheck for every node whose state changed.
        /// </summary>
        public void SetChecked(TreeNode node, CheckState state)
        {
            List<TreeNode> changedNodes = new List<TreeNode>();
            SetSubtreeState(node, state, changedNodes);
            for (TreeNode parent = node.Parent; parent != null; parent = parent.Parent)
            {
                SetState(parent, GetStateFromChildren(parent), changedNodes);
            }

            foreach (TreeNode changedNode in changedNodes)
            {
                OnAfterCheck(new TreeViewEventArgs(changedNode, TreeViewAction.Unknown));
            }
        }

        /// <summary>
        /// A click on the box left of a node's text toggles it: checked becomes unchecked, anything
        /// else becomes checked.
        /// </summary>
        protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
        {
            base.OnNodeMouseClick(e);
            if (e.Button == MouseButtons.Left && e.X < e.Node.Bounds.Left)
            {
                SetChecked(e.Node, GetChecked(e.Node) == CheckState.Checked ? CheckState.Unchecked : CheckState.Checked);
            }
        }

        private void SetSubtreeState(TreeNode node, CheckState state, List<TreeNode> changedNodes)
        {
            SetState(node, state, changedNodes);
            foreach (TreeNode child in node.Nodes)
            {
                SetSubtreeState(child, state, changedNodes);
            }
        }

        private void SetState(TreeNode node, CheckState state, List<TreeNode> changedNodes)
        {
            if (GetChecked(node) != state)
            {
                changedNodes.Add(node);
            }
            node.StateImageIndex = (int)state;
        }

        private CheckState GetStateFromChildren(TreeNode parent)
        {
            bool anyChecked = false;
            bool allChecked = true;
            foreach (TreeNode child in parent.Nodes)
            {
                CheckState childState = GetChecked(child);
                anyChecked |= childState != CheckState.Unchecked;
                allChecked &= childState == CheckState.Checked;
            }

            return allChecked ? CheckState.Checked : anyChecked ? CheckState.GrayChecked : CheckState.Unchecked;
        }

        private static Image DrawBox(CheckState state)
        {
            Bitmap bitmap = new Bitmap(16, 16);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.FillRectangle(Brushes.White, 2, 2, 12, 12);
                graphics.DrawRectangle(Pens.Black, 2, 2, 12, 12);
                if (state == CheckState.Checked)
                {
                    using (Pen pen = new Pen(Color.Black, 2))
                    {
                        graphics.DrawLines(pen, new[] { new Point(4, 8), new Point(7, 11), new Point(12, 4) });
                    }
                }
                else if (state == CheckState.GrayChecked)
                {
                    graphics.FillRectangle(Brushes.Gray, 5, 5, 7, 7);
                }
            }

            return bitmap;
        }
    }
}
