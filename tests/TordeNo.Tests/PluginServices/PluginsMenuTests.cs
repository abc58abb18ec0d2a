using System;
using System.Collections.Generic;
using System.IO;
using Brarovo.Front.Api;
using Brarovo.Front.Api.TordeNo;
using Brarovo.Front.Api.UI;
using Xunit;

namespace TordeNo.Tests.PluginServices
{
    [Collection("Host")]
    public class PluginsMenuTests
    {
        private static TextViewManager Cashier(string answers) => new TextViewManager(new StringReader(answers), TextWriter.Null);

        [Fact]
        public void Plugin_adds_its_dev_tools_to_the_plugins_menu_and_removes_them_on_unload()
        {
            var host = TordeNo.Tests.Services.TestHost.Attached;
            var notifications = new List<string>();
            host.GetExternalNotificationSubscription("BatchTerminalStatusChangeNotification").Subscribe(notifications.Add);

            using (var plugin = new TordeNoPlugin())
            {
                Assert.Contains("TordeNo: DT Runner", host.PluginsMenuButtons);

                host.PressPluginsMenuButton("TordeNo: Exceed cashReg shift.", Cashier("n\n"));
                Assert.False(plugin.Settings.DevParams.CashRegisterExceededStatusEnabled);
                host.PressPluginsMenuButton("TordeNo: Exceed cashReg shift.", Cashier("y\n"));
                Assert.True(plugin.Settings.DevParams.CashRegisterExceededStatusEnabled);

                host.PressPluginsMenuButton("TordeNo: DT Runner", Cashier("y\n"));
                Assert.Equal(new[] { "Test!" }, notifications);
            }

            Assert.Empty(host.PluginsMenuButtons);
        }
    }
}
