/*
 * Checks that ticking or clearing nodes of the event tree updates the shared chart settings. The
 * test registers a temporary database with two communication resources in the global database
 * list. EventPanel builds the comm-resources branch from that list, and each SetChecked call
 * reaches Globals.ChartProperties through the AfterCheck handler. The finally block turns both
 * lead-plotting flags back on and removes the database, so later tests start from the same global
 * state.
 */
using System.Windows.Forms;
using SIL.FieldWorks.Common.Controls;
using Xunit;

namespace WelbeVan.Tests
{
    public class EventPanelTests
    {
        [Fact]
        public void ParentChecksUpdateTheChartPropertiesListsAndFlags()
        {
            Ui.Run(() =>
            {
                Database database = Globals.GlobalDatabaseData.AddDatabaseToList("resources.gdb", -1, true);
                database.CommunicationResources.Add(new CommunicationResource { Name = "Phone 1", Type = ResourceType.Phone });
                database.CommunicationResources.Add(new CommunicationResource { Name = "Radio A", Type = ResourceType.Radio });
                Globals.GlobalDatabaseData.UpdateCommunicationResources();
                // Cleared first, so the first assertion shows that UpdateCommResourcesNode filled
                // the list and nothing was left over from an earlier test.
                Globals.ChartProperties.CheckedCommResources.Clear();
                try
                {
                    TriStateTreeView tree = new TriStateTreeView();
                    EventPanel eventPanel = new EventPanel(tree);
                    // Without this subscription SetChecked would change only the tree, and the
                    // chart settings would stay as they were.
                    tree.AfterCheck += eventPanel._eventTreeView_AfterCheck;
                    eventPanel.UpdateCommResourcesNode();
                    TreeNode plotEvents = tree.Nodes["PLOT EVENTS"];
                    TreeNode commResources = plotEvents.Nodes["COMM RESOURCES"];
                    // Both resources start checked, in the order they were added to the database.
                    Assert.Equal(new[] { "Phone 1", "Radio A" }, Globals.ChartProperties.CheckedCommResources.ToArray());

                    // Clearing the parent clears every child, so the list of checked resources
                    // becomes empty.
                    tree.SetChecked(commResources, TriStateTreeView.CheckState.Unchecked);
                    Assert.Empty(Globals.ChartProperties.CheckedCommResources);

                    // Index 1 is the second resource added, Radio A.
                    tree.SetChecked(commResources.Nodes[1], TriStateTreeView.CheckState.Checked);
                    Assert.Equal(new[] { "Radio A" }, Globals.ChartProperties.CheckedCommResources.ToArray());

                    // Clearing the telemetry branch turns off both single-lead and twelve-lead
                    // plotting.
                    tree.SetChecked(plotEvents.Nodes["TELEMETRY"], TriStateTreeView.CheckState.Unchecked);
                    Assert.False(Globals.ChartProperties.PlotSingleLeads || Globals.ChartProperties.PlotTwelveLeads);
                }
                finally
                {
                    Globals.ChartProperties.PlotSingleLeads = Globals.ChartProperties.PlotTwelveLeads = true;
                    Globals.GlobalDatabaseData.RemoveDatabase(database.Id);
                }
            });
        }
    }
}
