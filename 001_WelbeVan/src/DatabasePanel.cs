/*
 * Shows the loaded databases in a TreeView as one root node, with a group node for each parent
 * database and a child node for each database, keyed by the database Id. UpdateLoadedDatabasesNode
 * rebuilds the tree from Globals.GlobalDatabaseData.Databases. The two id methods read the child
 * keys back with Int32.Parse, so their results reflect the last rebuild. Every method reaches the
 * root through Nodes[0], so the root added in the constructor must stay the first top-level node.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace WelbeVan
{
    class DatabasePanel
    {
        private TreeView _databaseTreeView;

        public DatabasePanel(TreeView databaseTreeView)
        {
            _databaseTreeView = databaseTreeView;
            _databaseTreeView.ImageList = CreateTreeImageList();
            _databaseTreeView.Nodes.Add("LOADED DATABASES", "Loaded Databases", "database_32x32.png");
            _databaseTreeView.Nodes["LOADED DATABASES"].NodeFont =
                new System.Drawing.Font(_databaseTreeView.Font, System.Drawing.FontStyle.Bold);
            _databaseTreeView.ShowNodeToolTips = true;
        }

        /// <summary>
        /// Group nodes survive the reset and are only emptied, so a parent's group is created once
        /// and then reused. A database that has no group and is not itself a parent gets no node,
        /// because parentNode stays null and the Add call is skipped.
        /// </summary>
        public void UpdateLoadedDatabasesNode()
        {
            // Reset nodes.
            foreach (TreeNode node in _databaseTreeView.Nodes[0].Nodes)
                node.Nodes.Clear();

            foreach (var database in Globals.GlobalDatabaseData.Databases)
            {
                string nodeText = "";
                TreeNode parentNode = GetParentDatabaseNode(database.ParentId);
                if ((parentNode == null) && (database.IsParent))
                {
                    nodeText = String.Format("{0}", database.Path);
                    // The group is keyed with this database's own Id, and GetParentDatabaseNode
                    // finds it for each later database whose ParentId equals that Id. The parent
                    // database then also gets its own child node inside the group.
                    parentNode = _databaseTreeView.Nodes[0].Nodes.Add("PARENT_" + database.Id.ToString(),
                        nodeText, "database_folder_32x32.png", "database_folder_32x32.png");
                }
                nodeText = String.Format("{0} [{1} - {2}]", database.FileName,
                    database.StartDateText, database.EndDateText);
                var fullPath = database.Path;
                var newNode = parentNode?.Nodes.Add(database.Id.ToString(), nodeText,
                    "database_32x32.png", "database_32x32.png");
                if (parentNode != null) parentNode.Nodes[newNode.Index].ToolTipText = fullPath;
            }

            // Remove nodes that no longer have database files loaded.
            var loadedNodes = _databaseTreeView.Nodes[0].Nodes;
            // Walking backwards keeps RemoveAt from shifting nodes that have not been checked yet.
            for (int i = loadedNodes.Count - 1; i >= 0; i--)
            {
                if (loadedNodes[i].Nodes.Count == 0)
                    loadedNodes.RemoveAt(i);
            }

            _databaseTreeView.ExpandAll();
        }

        /// <summary>
        /// Returns null when no group node is named PARENT_ followed by parentId.
        /// </summary>
        private TreeNode GetParentDatabaseNode(int parentId)
        {
            foreach (TreeNode node in _databaseTreeView.Nodes[0].Nodes)
            {
                if (node.Name == "PARENT_" + parentId.ToString())
                    return node;
            }

            return null;
        }

        /// <summary>
        /// A selected group node counts as selecting all its children; otherwise only selected
        /// child nodes count. Example: a selected group with children 3 and 4 gives [3, 4], and
        /// child 4 selected alone gives [4].
        /// </summary>
        public List<int> GetSelectedDatabaseIds()
        {
            var ids = new List<int>();

            foreach (TreeNode parentDb in _databaseTreeView.Nodes[0].Nodes)
            {
                foreach (TreeNode db in parentDb.Nodes)
                {
                    if (parentDb.IsSelected)
                        ids.Add(Int32.Parse(db.Name));
                    else
                    {
                        if (db.IsSelected)
                            ids.Add(Int32.Parse(db.Name));
                    }
                }
            }

            return ids;
        }

        public List<int> GetAllDatabaseIds()
        {
            var ids = new List<int>();

            foreach (TreeNode parentDb in _databaseTreeView.Nodes[0].Nodes)
            {
                foreach (TreeNode db in parentDb.Nodes)
                {
                    ids.Add(Int32.Parse(db.Name));
                }
            }

            return ids;
        }

        /// <summary>
        /// Assembles the ImageList which will be used by the TreeView.
        /// </summary>
        /// <returns></returns>
        private ImageList CreateTreeImageList()
        {
            var imageList = new ImageList();

            // Add the keyed images.
            imageList.Images.Add("database_32x32.png", GetImageFromResource("database_32x32.png"));
            // These keys are the image keys passed to Nodes.Add in the constructor and in
            // UpdateLoadedDatabasesNode.
            imageList.Images.Add("database_folder_32x32.png", GetImageFromResource("database_folder_32x32.png"));

            return imageList;
        }

        /// <summary>
        /// The resource name is prefixed with "WelbeVan.Resources.", so images must be embedded
        /// under that namespace.
        /// </summary>
        private System.Drawing.Image GetImageFromResource(string resourceName)
        {
            return System.Drawing.Image.FromStream(
                System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(
                String.Format("WelbeVan.Resources.{0}", resourceName)));
        }
    }
}
