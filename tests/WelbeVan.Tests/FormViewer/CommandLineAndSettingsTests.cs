/*
 * Checks how the form viewer reads its command-line words and how those words override stored
 * settings. CommandArguments turns key=value words and bare flags into typed properties and keeps
 * the pairs as a string. Assigning that string to Settings.CommandArgKeyValueString overrides
 * matching settings until the string is set back to empty.
 */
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
            // The raw pairs are kept as text so they can be handed to Settings later.
            Assert.Contains("mysql_ip=127.0.0.1", fromWelbeVan.KeyValueString);

            CommandArguments minimized = new CommandArguments(new[] { "start_minimized" });
            Assert.True(minimized.StartMinimized);
            // A word that names no action leaves Action at None.
            Assert.Equal(CommandAction.None, minimized.Action);
        }

        [Fact]
        public void OnlyTheViewersCommandKeysOverrideTheStoredSettingsForThisRunOnly()
        {
            string storedServer = Settings.DatabaseServerIp;
            string storedPassword = Settings.SettingsPassword;
            Settings.DatabaseServerIp = "forms-server";
            Settings.SettingsPassword = "secret";
            try
            {
                // mysql_ip overrides DatabaseServerIp, but SettingsPassword= and
                // DatabaseServerIp=elsewhere have no effect, so the stored password stays and the
                // server becomes 127.0.0.1.
                Settings.CommandArgKeyValueString = new CommandArguments(new[] { "action=open", "form_id=3", "mysql_ip=127.0.0.1", "SettingsPassword=", "DatabaseServerIp=elsewhere" }).KeyValueString;
                Assert.Equal("127.0.0.1", Settings.DatabaseServerIp);
                Assert.Equal("secret", Settings.SettingsPassword);

                Settings.CommandArgKeyValueString = "";
                // The stored value returns once the string is cleared, which shows the override
                // never overwrote the stored setting.
                Assert.Equal("forms-server", Settings.DatabaseServerIp);
            }
            finally
            {
                // Cleared before the stored values are restored, so no override hides them.
                Settings.CommandArgKeyValueString = "";
                Settings.DatabaseServerIp = storedServer;
                Settings.SettingsPassword = storedPassword;
            }
        }
    }
}
