using System;
using System.Reactive.Linq;
using System.Threading;
using CommandLine;
using Integration.Communication;
using NLog;
using Brarovo.Front.Api.TordeNo.Common.Dto;
using Brarovo.Front.Api.TordeNo.Common.Services;
using ILogger = NLog.ILogger;
using Newtonsoft.Json;

namespace Brarovo.Front.Api.DevicesService
{
    /// <summary>
    /// Consumer логика в связи с необходимость отлаживать magnet strip reader (MSR) почти на любом (UWP) устройстве (не только ПК)
    /// был создан данный консольный сервис <br/>
    /// 1) Инициализирует MSR, получает данные MSR <br/> 
    /// 2) Пересылает данные в ECR
    /// </summary>
    internal static class Program
    {
        private static NLog.Logger logger;

        public static void Main(string[] args)
        {
            LogManager.Configuration = new NLog.Config.XmlLoggingConfiguration("NLog.DevicesService.config");
            logger = LogManager.GetCurrentClassLogger();
            // ActivateMsr runs only when both required options parse; otherwise the parser prints
            // help and Main returns.
            Parser.Default.ParseArguments<Options>(args).WithParsed(ActivateMsr);
        }


        private static void ActivateMsr(Options opts)
        {
            // Dispose is never reached because the thread sleeps forever; the device is released
            // only when the process ends.
            using (var msr = new MagnetStripReader(opts.MsrDeviceLogicalName, logger))
            {
                // Create mailbox Shared Memory files
                var mailBox = PluginMailBoxFactory.CreateInstance(logger, opts.SharedMemoryName, 1000, false, true);

                // Each swipe replaces the mailbox content, so a swipe not yet read by the cashier
                // is overwritten by the next one.
                Action<MsrEventData> onNext = data =>
                {
                    NotifySucrubers(data, mailBox);
                };

                msr.MagnetStripCardReaded.Subscribe(onNext);

                // Wait forever
                Thread.Sleep(Timeout.Infinite);
            }
        }

        /// <summary>
        /// Runs on the device event thread, inside MsrDataEvent, through the subject.
        /// </summary>
        private static void NotifySucrubers(MsrEventData obj, IMailBox mailBox)
        {
            var json = JsonConvert.SerializeObject(obj, Formatting.Indented);
            mailBox.SendContent(json, CancellationToken.None);
            logger.Info("Send MSR data to subscriber.");
        }
    }
}
