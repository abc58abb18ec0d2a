using System;
using System.Linq;
using Brarovo.Front.Api.Exceptions;
using Integration.AdvPlugin;
using Integration.KdsBalancerPlugin;
using Integration.TimeRecorderTd;
using Xunit;
using static TordeNo.Tests.Services.TestHost;

namespace TordeNo.Tests.Services
{
    /// <summary>
    /// The services that call the host's other plugins (KDS balancer, TD10 time recorder, adv QR)
    /// through the host, by module id.
    /// </summary>
    [Collection("Host")]
    public class HostPluginCallTests
    {
        [Fact]
        public void Kitchens_and_terminals_are_read_and_switched_through_the_kds_balancer()
        {
            _ = Attached;
            // 3 is the module id of the KDS balancer plugin in the host. The calls go through the
            // host by that id.
            var kds = new KdsBalancerService(3, Logger, isHostTerminalMain: false);

            var kitchen = kds.GetKitchensStatuses().Kitchens[0];
            Assert.Equal("Гриль", kitchen.Queues.Single().Name);
            var k1 = kds.GetKitchenTerminals(kitchen.Id).Terminals.Single(t => t.Code == "KVS1");
            // Switching the group off with only KVS1 reports the group and that one terminal
            // inactive.
            var switched = kds.SwitchKitchenGroupAndTerminals(kitchen.Id, false, new[] { k1.Id });
            Assert.Equal((false, "KVS1", false), (switched.KitchenGroupIsActive, switched.Terminals.Single().Code, switched.Terminals[0].IsActive));
            Assert.False(kds.GetTerminals().Single(t => t.Code == "KVS1").Enabled);

            // A repeated code in the second list still succeeds.
            Assert.Equal("Success", kds.SetBatchTerminalStatus(new[] { "KVS1", "KVS2" }, new[] { "KVS3", "KVS3" }, true).Status);
            Assert.True(kds.GetTerminals().Single(t => t.Code == "KVS2").Enabled);
            // An unknown code comes back in the error description rather than as an exception.
            Assert.Contains("X9", kds.SetBatchTerminalStatus(new[] { "KVS1", "KVS2" }, new[] { "KVS3", "X9" }, false).Error.Description);
            // Lists of different lengths throw ArgumentException.
            Assert.Throws<ArgumentException>(() => kds.SetBatchTerminalStatus(new[] { "KVS1" }, new[] { "KVS2", "KVS3" }, false));
            // An unknown kitchen id sets the Error flag instead of throwing.
            Assert.True(kds.GetKitchenTerminals(Guid.NewGuid()).Error);
            // A call to module id 9 fails with ExternalOperationFailedException.
            Assert.Throws<ExternalOperationFailedException>(() => new KdsBalancerService(9, Logger, true).GetTerminals());
        }

        [Fact]
        public void Time_recorder_commands_are_sent_to_the_td10_plugin()
        {
            _ = Attached;
            var recorder = new TimeRecorderTdService(Logger, 4, true);

            Assert.True(recorder.SyncDate().Result);
            Assert.True(recorder.RefreshUsers().Result);
            Assert.True(recorder.RemoveAllPunches().Result);

            // Under module id 7 the command fails, and the result carries a message instead of an
            // exception.
            var offline = new TimeRecorderTdService(Logger, 7, true).ReadAllPunches();
            Assert.False(offline.Result);
            Assert.StartsWith("Ошибка при выполнении операции", offline.ErrorMessage);
        }

        [Fact]
        public void Promotion_qr_codes_and_loyalty_points_go_through_the_adv_plugin()
        {
            var host = Attached;
            var edit = host.CreateEditSession();
            var stub = edit.CreateOrder();
            var item = edit.AddOrderProductItem(1, host.GetProductById(Burger), stub, null, null);
            var orderId = host.SubmitChanges(edit, host.Login("1111")).Get(stub).Id;
            var adv = new AdvService(Logger, "Неверный префикс QR-кода", 5, "QR-код не подходит.", "Сервис недоступен.");

            Assert.True(adv.ScanQr(orderId, "ADV-FRIES").Result);
            // A code without the expected prefix gets the "not suitable" message with the scanned
            // code appended.
            Assert.Equal("QR-код не подходит. QR Code: XYZ", adv.ScanQr(orderId, "XYZ").ErrorMessage);
            Assert.Contains("ADV-NONE", adv.ScanQr(orderId, "ADV-NONE").ErrorMessage);
            Assert.True(adv.AddItems(orderId, "ADV-FRIES", new[] { item.Id }).Result);
            var points = adv.ApplyLoyaltyPoints(orderId, true);
            Assert.Equal(("ok", 100), (points.Code, points.LoyaltyPointsUsed));
            Assert.True(adv.DeleteQr(orderId, "ADV-FRIES").Result);
            // Deleting a QR that was already deleted returns false.
            Assert.False(adv.DeleteQr(orderId, "ADV-FRIES").Result);

            // Under module id 8 the scan fails with the unavailable message, and loyalty points
            // come back with code "error".
            Assert.Equal("Сервис недоступен.", new AdvService(Logger, "п", 8, "л", "Сервис недоступен.").ScanQr(orderId, "ADV-FRIES").ErrorMessage);
            Assert.Equal("error", new AdvService(Logger, "п", 8, "л", "Сервис недоступен.").ApplyLoyaltyPoints(orderId, true).Code);
        }
    }
}
