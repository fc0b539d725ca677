using Telranor.Forms;
using Xunit;

namespace WelbeVan.Tests.FormViewer
{
    public class CommandLineAndSettingsTests
    {
        [Fact]
        public void ReadsTheWordsWelbeVanAndASecondViewerSend()
        {
            CommandArguments fromWelbeVan = new CommandArguments(new[] { "action=open", "form_id=12", "edit_mode=locked", "mysql_ip=127.0.0.1" });
            Assert.Equal(CommandAction.Open, fromWelbeVan.Action);
            Assert.Equal(12, fromWelbeVan.FormId);
            Assert.Equal(EditMode.Locked, fromWelbeVan.EditMode);
            Assert.Contains("mysql_ip=127.0.0.1", fromWelbeVan.KeyValueString);

            CommandArguments minimized = new CommandArguments(new[] { "start_minimized" });
            Assert.True(minimized.StartMinimized);
            Assert.Equal(CommandAction.None, minimized.Action);

            CommandArguments none = new CommandArguments(new string[0]);
            Assert.Equal(CommandAction.None, none.Action);
            Assert.Null(none.FormId);
        }

        [Fact]
        public void CommandLineValuesOverrideTheStoredSettingsForThisRunOnly()
        {
            string storedServer = Settings.DatabaseServerIp;
            Settings.DatabaseServerIp = "forms-server";
            try
            {
                Settings.CommandArgKeyValueString = new CommandArguments(new[] { "action=open", "form_id=3", "mysql_ip=127.0.0.1" }).KeyValueString;
                Assert.Equal("127.0.0.1", Settings.DatabaseServerIp);

                Settings.CommandArgKeyValueString = "";
                Assert.Equal("forms-server", Settings.DatabaseServerIp);
            }
            finally
            {
                Settings.DatabaseServerIp = storedServer;
            }
        }
    }
}
