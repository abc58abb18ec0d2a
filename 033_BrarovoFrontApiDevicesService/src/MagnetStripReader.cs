/*
 * Opens a point-of-service magnetic stripe reader found by logical name, then republishes each
 * card swipe on an observable stream. The constructor looks up the device and runs Initialize,
 * which opens, claims and enables it and hooks the data and error handlers. MsrDataEvent turns
 * track 1 and track 2 into text, pushes it into the shared subject and re-arms data events.
 * Dispose undoes the setup through Close, guarded by the isDeviceOpened flag.
 */
using System;
using System.Globalization;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Text;
using Microsoft.PointOfService;
using NLog;
using Brarovo.Front.Api.TordeNo.Common.Dto;
using Newtonsoft.Json;

namespace Brarovo.Front.Api.DevicesService
{
    public class MagnetStripReader : IDisposable
    {
        /// <summary>
        /// How long Claim may wait for exclusive access, in milliseconds.
        /// </summary>
        private const int ClaimTimeout = 1000;

        private readonly ILogger log;

        /// <summary>
        /// Fed by MsrDataEvent and exposed read-only through AsObservable, so callers can subscribe
        /// but cannot push values.
        /// </summary>
        private readonly Subject<MsrEventData> subject;

        /// <summary>
        /// Used for every trace dump of device objects; marking errors handled skips a property
        /// that throws instead of aborting the log call.
        /// </summary>
        private readonly JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings
        {
            Formatting = Formatting.Indented,
            Error = (_, args) => args.ErrorContext.Handled = true // Для списков упрощает нескольк msg в log
        };

        private Msr inst = default;
        /// <summary>
        /// Set only once Open has succeeded, so Dispose never closes a device that was not opened.
        /// </summary>
        private bool isDeviceOpened = default;

        public MagnetStripReader(string deviceLogicalName, ILogger log)
        {
            // A missing device leaves a stream that never emits; only log is required.
            this.log = log ?? throw new ArgumentNullException(nameof(log));
            subject = new Subject<MsrEventData>();
            log.Info($"Try to get DeviceInfo by logicalName: '{deviceLogicalName}'.");
            var deviceInfo = new PosExplorer().GetDevice("Msr", deviceLogicalName);
            if (deviceInfo != null)
            {
                log.Info($"Device info: '{JsonConvert.SerializeObject(deviceInfo, jsonSerializerSettings)}'.", deviceInfo);
                try
                {
                    // If opening, claiming or enabling throws, Dispose closes whatever was already
                    // opened before the exception reaches the caller.
                    Initialize(deviceInfo);
                }
                catch
                {
                    Dispose();
                    throw;
                }
            }
        }

        public IObservable<MsrEventData> MagnetStripCardReaded => subject.AsObservable();

        public void Dispose()
        {
            log.Info("Enter to MagnetStripReader dispose.");
            subject?.Dispose();
            if (isDeviceOpened)
            {
                Close();
            }

            log.Info("Exit from MagnetStripReader dispose.");
        }

        // Getting POS device
        private void Initialize(DeviceInfo deviceInfo)
        {
            inst = (Msr)new PosExplorer().CreateInstance(deviceInfo);

            if (inst != null)
            {
                log.Trace($"Before init inst: '{JsonConvert.SerializeObject(inst, jsonSerializerSettings)}'.");
                log.Trace("Try to open MSR.");
                // The device must be opened before it can be claimed, and claimed before
                // EnableDevice can set DeviceEnabled.
                inst.Open();
                isDeviceOpened = true;

                if (!inst.Claimed)
                {
                    log.Trace("Try to claim MSR.");
                    inst.Claim(ClaimTimeout);
                }

                EnableDevice();
                // Drops input queued before the handlers attach, so an old swipe is not delivered
                // as the first event.
                inst.ClearInput();
                inst.DataEvent += MsrDataEvent;
                inst.ErrorEvent += MsrErrorEvent;
                log.Trace($"After init inst: '{JsonConvert.SerializeObject(inst, jsonSerializerSettings)}'.");
                log.Info("Succes init!");
                return;
            }

            log.Error("Inst was null!");
        }


        // Device enabled
        private void EnableDevice()
        {
            // AutoDisable stays false so the device remains enabled after each read, and only
            // DataEventEnabled has to be re-armed in MsrDataEvent.
            log.Trace($"{nameof(inst.DeviceEnabled)}: '{inst.DeviceEnabled}'.");
            inst.DeviceEnabled = true;
            log.Trace($"{nameof(inst.DeviceEnabled)}: '{inst.DeviceEnabled}'.");
            log.Trace($"{nameof(inst.DataEventEnabled)}: '{inst.DataEventEnabled}'.");
            inst.DataEventEnabled = true;
            log.Trace($"{nameof(inst.DataEventEnabled)}: '{inst.DataEventEnabled}'.");
            log.Trace($"{nameof(inst.FreezeEvents)}: '{inst.FreezeEvents}'.");
            inst.FreezeEvents = false;
            log.Trace($"{nameof(inst.FreezeEvents)}: '{inst.FreezeEvents}'.");
            log.Trace($"{nameof(inst.AutoDisable)}: '{inst.AutoDisable}'.");
            inst.AutoDisable = false;
            log.Trace($"{nameof(inst.AutoDisable)}: '{inst.AutoDisable}'.");
        }

        private void Close()
        {
            if (inst != null)
            {
                log.Trace($"Before close: '{JsonConvert.SerializeObject(inst, jsonSerializerSettings)}'.");
                // Handlers come off before release and close, so no event reaches the subject
                // during teardown.
                inst.DataEvent -= MsrDataEvent;
                inst.ErrorEvent -= MsrErrorEvent;

                if (inst.Claimed)
                {
                    inst.Release();
                }

                if (isDeviceOpened)
                {
                    inst.Close();
                }

                // Cleared so a second Dispose does not close the device again.
                isDeviceOpened = false;
                log.Trace($"After close: '{JsonConvert.SerializeObject(inst, jsonSerializerSettings)}'.");
                return;
            }

            log.Error("Inst was null!");
        }

        // MSR read data handler
        private void MsrDataEvent(object sender, DataEventArgs e)
        {
            log.Info("MSR event received.");

            log.Trace(JsonConvert.SerializeObject(e, this.jsonSerializerSettings));

            // With hex off each byte maps to the char of the same code, so bytes 0x3B 0x31 become
            // ";1".
            var track1 = GetString(inst.Track1Data, false);
            var track2 = GetString(inst.Track2Data, false);
            subject.OnNext(new MsrEventData(track1, track2, e.EventId));

            // We need to re-enable the MSR so that it can read another card.
            inst.DataEventEnabled = true;
            log.Info($"MSR event '{e.EventId}' processed.");
        }

        // MSR error handler
        private void MsrErrorEvent(
            object sender,
            DeviceErrorEventArgs e)
        {
            log.Error($"MSR event received '{e.EventId}' ERROR '{e.ErrorCode}.'");
        }

        /// <summary>
        /// In hex mode each byte becomes two uppercase digits, so bytes 0x0A 0xFF give "0AFF".
        /// </summary>
        private static string GetString(byte[] b, bool hex)
        {
            var sb = new StringBuilder(b.Length);
            foreach (var t in b)
            {
                if (hex)
                {
                    sb.Append(t.ToString("X2", CultureInfo.CurrentCulture));
                    continue;
                }

                sb.Append((char) t);
            }

            return sb.ToString();
        }
    }
}
