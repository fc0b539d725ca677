/*
 * Drives the Plot Events tri-state tree that selects which event types the chart shows. The
 * constructor builds a fixed tree whose node keys, not display texts, are what the check handler
 * matches. The comm resource and form branches start empty and are rebuilt from global database
 * data each time UpdateCommResourcesNode or UpdateFormsNode runs. Check changes reach
 * _eventTreeView_AfterCheck, which sets the Globals.ChartProperties plot flags for fixed nodes and
 * keeps sorted name lists for resources and forms. On the first rebuild every child is checked;
 * later rebuilds restore checks from those lists, with the parent-level handling switched off
 * meanwhile.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SIL.FieldWorks.Common.Controls;

namespace WelbeVan
{
    class EventPanel
    {
        private TriStateTreeView _eventTreeView;
        /// <summary>
        /// While set, the COMM RESOURCES case of the check handler is skipped, so restoring
        /// children one by one cannot copy half-restored states back into the list being restored
        /// from.
        /// </summary>
        private bool _isResourcesCheckEventDisabled = false;
        /// <summary>
        /// The same guard for the FORMS case during UpdateFormsNode.
        /// </summary>
        private bool _isFormsCheckEventDisabled = false;
        /// <summary>
        /// True until the first UpdateCommResourcesNode, which checks every resource instead of
        /// restoring from CheckedCommResources.
        /// </summary>
        private bool _isFirstResourcesLoad = true;
        /// <summary>
        /// The same for the first UpdateFormsNode and CheckedFormNames.
        /// </summary>
        private bool _isFirstFormsLoad = true;

        public EventPanel(TriStateTreeView eventTreeView)
        {
            _eventTreeView = eventTreeView;

            // The first argument is the node key used by Nodes[...] lookups and by the handler's
            // switch; the second is the text shown.
            _eventTreeView.Nodes.Add("PLOT EVENTS", "Plot Events");

            _eventTreeView.Nodes["PLOT EVENTS"].Nodes.Add("INCOMING CALLS", "Incoming Calls:");
            _eventTreeView.Nodes["PLOT EVENTS"].Nodes["INCOMING CALLS"].Nodes.Add(
                "ANSWERED ALARMED CALLS", "Answered Alarmed");
            _eventTreeView.Nodes["PLOT EVENTS"].Nodes["INCOMING CALLS"].Nodes.Add(
                "ANSWERED UNALARMED CALLS", "Answered Unalarmed");
            _eventTreeView.Nodes["PLOT EVENTS"].Nodes["INCOMING CALLS"].Nodes.Add(
                "UNANSWERED ALARMED CALLS", "Unanswered Alarmed");
            _eventTreeView.Nodes["PLOT EVENTS"].Nodes["INCOMING CALLS"].Nodes.Add(
                "UNANSWERED UNALARMED CALLS", "Unanswered Unalarmed");
            _eventTreeView.Nodes["PLOT EVENTS"].Nodes.Add("OUTGOING CALLS", "Outgoing Calls");

            _eventTreeView.Nodes["PLOT EVENTS"].Nodes.Add("TELEMETRY", "Telemetry:");
            _eventTreeView.Nodes["PLOT EVENTS"].Nodes["TELEMETRY"].Nodes.Add("SINGLE LEAD", "1-Lead");
            _eventTreeView.Nodes["PLOT EVENTS"].Nodes["TELEMETRY"].Nodes.Add("TWELVE LEAD", "12-Lead");

            // Left empty here; UpdateCommResourcesNode fills it from the loaded data.
            _eventTreeView.Nodes["PLOT EVENTS"].Nodes.Add("COMM RESOURCES", "Comm Resources:");

            _eventTreeView.Nodes["PLOT EVENTS"].Nodes.Add("EMAILS", "Emails:");
            _eventTreeView.Nodes["PLOT EVENTS"].Nodes["EMAILS"].Nodes.Add("INCOMING EMAILS", "Incoming");
            _eventTreeView.Nodes["PLOT EVENTS"].Nodes["EMAILS"].Nodes.Add("OUTGOING EMAILS", "Outgoing");

            _eventTreeView.Nodes["PLOT EVENTS"].Nodes.Add("FAXES", "Faxes:");
            _eventTreeView.Nodes["PLOT EVENTS"].Nodes["FAXES"].Nodes.Add("INCOMING FAXES", "Incoming");
            _eventTreeView.Nodes["PLOT EVENTS"].Nodes["FAXES"].Nodes.Add("OUTGOING FAXES", "Outgoing");

            // Left empty here; UpdateFormsNode fills it.
            _eventTreeView.Nodes["PLOT EVENTS"].Nodes.Add("FORMS", "Forms:");

            _eventTreeView.Nodes["PLOT EVENTS"].NodeFont =
                new Font(_eventTreeView.Font, FontStyle.Bold);
            _eventTreeView.SetChecked(_eventTreeView.Nodes["PLOT EVENTS"], TriStateTreeView.CheckState.Checked);

            // Needed for the query tooltips that UpdateFormsTooltips sets on form nodes.
            _eventTreeView.ShowNodeToolTips = true;

            _eventTreeView.ExpandAll();
        }

        public void UpdateCommResourcesNode()
        {
            TreeNode commResourceParentNode = _eventTreeView.Nodes["PLOT EVENTS"].Nodes["COMM RESOURCES"];
            // Old children are dropped and rebuilt, so their checks survive only through the name
            // list restored below.
            commResourceParentNode.Nodes.Clear();

            foreach (CommunicationResource communicationResource in Globals.GlobalDatabaseData.CommunicationResources)
            {
                // Every child shares the key COMM RESOURCE, which routes it to its case in the
                // handler; resources are told apart only by their text, so two resources with the
                // same name map to one list entry.
                commResourceParentNode.Nodes.Add("COMM RESOURCE", communicationResource.Name);
            }

            if (_isFirstResourcesLoad)
            {
                _eventTreeView.SetChecked(commResourceParentNode, TriStateTreeView.CheckState.Checked);
                _isFirstResourcesLoad = false;
            }
            else
            {
                _isResourcesCheckEventDisabled = true;
                RestorePreviousChecks(commResourceParentNode, Globals.ChartProperties.CheckedCommResources);
                _isResourcesCheckEventDisabled = false;
            }

            commResourceParentNode.Expand();
        }

        /// <summary>
        /// Matches by display text: with names [A, C] and nodes A, B and C, nodes A and C are
        /// checked and B is unchecked. Names with no matching node stay in the list untouched.
        /// </summary>
        private void RestorePreviousChecks(TreeNode parentNode, List<string> checkedNodeNames)
        {
            foreach (TreeNode node in parentNode.Nodes)
            {
                if (checkedNodeNames.Contains(node.Text))
                {
                    _eventTreeView.SetChecked(node, TriStateTreeView.CheckState.Checked);
                }
                else
                {
                    _eventTreeView.SetChecked(node, TriStateTreeView.CheckState.Unchecked);
                }
            }
        }

        public void UpdateFormsNode()
        {
            TreeNode formParentNode = _eventTreeView.Nodes["PLOT EVENTS"].Nodes["FORMS"];
            formParentNode.Nodes.Clear();

            foreach (FormTemplate formTemplate in Globals.GlobalDatabaseData.FormTemplates)
            {
                formParentNode.Nodes.Add("FORM", formTemplate.FormName);
            }

            if (_isFirstFormsLoad)
            {
                _eventTreeView.SetChecked(formParentNode, TriStateTreeView.CheckState.Checked);
                _isFirstFormsLoad = false;
            }
            else
            {
                _isFormsCheckEventDisabled = true;
                RestorePreviousChecks(formParentNode, Globals.ChartProperties.CheckedFormNames);
                _isFormsCheckEventDisabled = false;
            }

            // Tooltips are set after the rebuild, since the rebuild discards the old nodes with
            // theirs.
            UpdateFormsTooltips();

            formParentNode.Expand();
        }

        public void UpdateFormsTooltips()
        {
            TreeNode formParentNode = _eventTreeView.Nodes["PLOT EVENTS"].Nodes["FORMS"];

            // A node whose text matches no template gets no tooltip, and an empty query shows as
            // ALL.
            for (int i = 0; i < formParentNode.Nodes.Count; i++)
            {
                TreeNode formNode = formParentNode.Nodes[i];
                FormTemplate formTemplate = GetFormTemplate(formNode.Text);

                if (formTemplate != null)
                {
                    if (string.IsNullOrEmpty(formTemplate.Query))
                    {
                        formNode.ToolTipText = "ALL";
                    }
                    else
                    {
                        formNode.ToolTipText = formTemplate.Query;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first template with that exact name, or null, so with duplicate names the
        /// first template's query is shown.
        /// </summary>
        private FormTemplate GetFormTemplate(string name)
        {
            foreach (FormTemplate formTemplate in Globals.GlobalDatabaseData.FormTemplates)
            {
                if (formTemplate.FormName == name)
                {
                    return formTemplate;                    
                }
            }

            return null;
        }

        public void _eventTreeView_AfterCheck(object sender, TreeViewEventArgs e)
        {
            TreeNode node = e.Node;
            
            // Switches on the node key; nodes not listed here, such as the root, INCOMING CALLS,
            // TELEMETRY, EMAILS and FAXES, change nothing themselves.
            switch (node.Name)
            {
                case "ANSWERED ALARMED CALLS":
                    Globals.ChartProperties.PlotAnsweredAlarmedCalls = IsNodeChecked(node);
                    break;
                case "ANSWERED UNALARMED CALLS":
                    Globals.ChartProperties.PlotAnsweredUnalarmedCalls = IsNodeChecked(node);
                    break;
                case "UNANSWERED ALARMED CALLS":
                    Globals.ChartProperties.PlotUnansweredAlarmedCalls = IsNodeChecked(node);
                    break;
                case "UNANSWERED UNALARMED CALLS":
                    Globals.ChartProperties.PlotUnansweredUnalarmedCalls = IsNodeChecked(node);
                    break;
                case "OUTGOING CALLS":
                    Globals.ChartProperties.PlotOutgoingCalls = IsNodeChecked(node);
                    break;
                case "COMM RESOURCES":
                    // A gray parent means mixed children, whose own events keep the list; a fully
                    // checked or unchecked parent copies each child's state into the list.
                    if (!IsNodeGreyChecked(node) && !_isResourcesCheckEventDisabled)
                    {
                        foreach (TreeNode childNode in node.Nodes)
                        {
                            UpdateCheckedList(childNode, Globals.ChartProperties.CheckedCommResources);
                        }
                    }
                    break;
                case "COMM RESOURCE":
                    UpdateCheckedList(node, Globals.ChartProperties.CheckedCommResources);
                    break;
                case "FORMS":
                    if (!IsNodeGreyChecked(node) && !_isFormsCheckEventDisabled)
                    {
                        foreach (TreeNode childNode in node.Nodes)
                        {
                            UpdateCheckedList(childNode, Globals.ChartProperties.CheckedFormNames);
                        }
                    }
                    break;
                case "FORM":
                    UpdateCheckedList(node, Globals.ChartProperties.CheckedFormNames);
                    break;
                case "SINGLE LEAD":
                    Globals.ChartProperties.PlotSingleLeads = IsNodeChecked(node);
                    break;
                case "TWELVE LEAD":
                    Globals.ChartProperties.PlotTwelveLeads = IsNodeChecked(node);
                    break;
                case "INCOMING EMAILS":
                    Globals.ChartProperties.PlotIncomingEmails = IsNodeChecked(node);
                    break;
                case "OUTGOING EMAILS":
                    Globals.ChartProperties.PlotOutgoingEmails = IsNodeChecked(node);
                    break;
                case "INCOMING FAXES":
                    Globals.ChartProperties.PlotIncomingFaxes = IsNodeChecked(node);
                    break;
                case "OUTGOING FAXES":
                    Globals.ChartProperties.PlotOutgoingFaxes = IsNodeChecked(node);
                    break;
            }
        }

        /// <summary>
        /// Adds the text when the node is checked and the text is absent, removes it when unchecked
        /// and present, and sorts only after a change, so the list stays ascending without
        /// duplicates: [A, C] plus a checked B gives [A, B, C].
        /// </summary>
        private void UpdateCheckedList(TreeNode node, List<string> checkedNodeNames)
        {
            bool updatedCheckedListNames = false;

            if (IsNodeChecked(node))
            {
                if (!checkedNodeNames.Contains(node.Text))
                {
                    checkedNodeNames.Add(node.Text);
                    updatedCheckedListNames = true;
                }
            }
            else
            {
                if (checkedNodeNames.Contains(node.Text))
                {
                    checkedNodeNames.Remove(node.Text);
                    updatedCheckedListNames = true;
                }
            }
            
            if (updatedCheckedListNames)
            {
                checkedNodeNames.Sort();
            }
        }

        private bool IsNodeChecked(TreeNode node)
        {
            // GrayChecked counts as checked, so only a fully unchecked node is off.
            if (_eventTreeView.GetChecked(node) != TriStateTreeView.CheckState.Unchecked)
            {
                return true;
            }

            return false;
        }

        private bool IsNodeGreyChecked(TreeNode node)
        {
            if (_eventTreeView.GetChecked(node) == TriStateTreeView.CheckState.GrayChecked)
            {
                return true;
            }

            return false;
        }

        private ImageList CreateTreeImageList()
        {
            ImageList imageList = new ImageList
            {
                Images = { { "database_32x32.png", GetImageFromResource("database_32x32.png") } }
            };
            
            return imageList;
        }

        private Image GetImageFromResource(string resourceName)
        {
            // Manifest resources are named WelbeVan.Resources. followed by the file name.
            Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(
                "WelbeVan.Resources." + resourceName);
            return Image.FromStream(stream);
        }

        /// <summary>
        /// Only the root's state is set here; how children and ChartProperties follow depends on
        /// the tree view applying the change and raising its check events.
        /// </summary>
        public void SelectAll()
        {
            TreeNode node = _eventTreeView.Nodes["PLOT EVENTS"];
            _eventTreeView.SetChecked(node, TriStateTreeView.CheckState.Checked);
        }

        public void DeselectAll()
        {
            TreeNode node = _eventTreeView.Nodes["PLOT EVENTS"];
            _eventTreeView.SetChecked(node, TriStateTreeView.CheckState.Unchecked);
        }

        public void SelectFormsOnly()
        {
            // deselect all first to remove check marks from everything
            DeselectAll();

            // After the whole tree is cleared, only the FORMS branch is checked.
            TreeNode node = _eventTreeView.Nodes["PLOT EVENTS"].Nodes["FORMS"];
            _eventTreeView.SetChecked(node, TriStateTreeView.CheckState.Checked);
        }
    }
}
