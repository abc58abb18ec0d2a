using Brarovo.Front.Api.Data.Device.Common.Enums;
using Brarovo.Front.Api.Data.Device.Results;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Dto;
using Brarovo.Front.Api.TordeNo.Common.Enums;
using Brarovo.Front.Api.TordeNo.Common.Helpers;
using Entities.Enums;
using InterComponentContracts.Datas;
using TordeNo.Tests.Controller;
using Xunit;

namespace TordeNo.Tests.CommandProcessor
{
    /// <summary>
    /// The manager's sign-in (PIN and card) and the register's day apart from the cashier's cafe session.
    /// </summary>
    [Collection("Host")]
    public class SignInAndDayTests
    {
        [Fact]
        public void A_wrong_pin_is_refused_with_its_own_text_not_as_a_lost_link()
        {
            using var t = new Terminal();
            // 9999 matches no PIN; the refusal must carry its own text so the UI shows it instead
            // of a lost link.
            var result = t.Run("CheckManagerPermissions 201 9999");
            Assert.Equal(("Неверный пин-код.", true), (result.ErrorMessage, result.IsMessageNeedToShowInUi));
            Assert.NotEqual(InternalMessage.NoConnectionToMainTerminal, result.ErrorMessage);
        }

        [Fact]
        public void The_day_is_closed_after_the_last_cashier_leaves()
        {
            using var t = new Terminal();
            var register = t.Host.Data.CashRegister;
            t.ManagerLogin();
            // With the last cashier gone, the register has no cafe session.
            t.Ok("UnregisterCashier");
            Assert.Null(t.Host.TryGetCafeSessionByCashRegister(register));

            // The register's day is closed only after the cafe session is.
            t.Ok("CloseDayFr");
            var status = (CashRegisterResult)t.Host.GetCashRegisterData(register, t.Host.AuthenticateByPin("2222"));
            Assert.Equal((int)CashRegisterSessionStatus.Closed, status.SessionStatus);
            // Closing the day twice is refused.
            Assert.Contains("не открыт", t.Error("CloseDayFr"));

            // The day is reopened and cashier 101 registered again, so later tests find the
            // register as it was.
            t.Ok("OpenDayFr");
            Assert.Equal("Иванова", t.Ok("RegisterCashier 101"));
        }

        [Fact]
        public void A_managers_card_signs_him_in_by_the_code_and_pin_its_tracks_begin_with()
        {
            using var rig = new ChainRig();
            // The manager signs in by card instead of PIN.
            rig.Harness.Controller.Settings.ManagerAuthorization.ManagerAuthorizationMethod = AuthorizationTypes.CardOposMode;
            // A return needs the manager's approval first.
            Assert.Equal(WindowState.ManagerApprove, rig.Press("ВозмЗак").WindowState);

            // The notifier hands the swipe on as it reads it from the devices service's mailbox.
            rig.Harness.Give(new ControllerNotificationData { NotificationType = "MsrCardDataWasRead",
                NotificationContent = XmlSerializerHelper.Serialize(new MsrEventData("4001KUZNETSOVA", "4444=2912", 1)) });
            // The swipe approves the return and the storno search opens.
            Assert.Equal(WindowState.StornoSearchChoice, rig.Pump().WindowState);
        }
    }
}
