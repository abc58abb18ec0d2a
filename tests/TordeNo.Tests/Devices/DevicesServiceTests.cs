using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using System.Threading;
using Brarovo.Front.Api.DevicesService;
using Brarovo.Front.Api.TordeNo.Common.Dto;
using Brarovo.Front.Api.TordeNo.Common.Services;
using Microsoft.PointOfService;
using Newtonsoft.Json;
using NLog;
using Xunit;

namespace TordeNo.Tests.Devices
{
    public class DevicesServiceTests
    {
        /// <summary>
        /// Keeps every sent message. Waiting is not reached on this path, so it throws.
        /// </summary>
        private sealed class RecordingMailBox : IMailBox
        {
            public readonly List<string> Sent = new List<string>();
            public string WaitContent(CancellationToken cancellationToken) => throw new NotSupportedException();
            public void SendContent(string value, CancellationToken cancellationToken) => Sent.Add(value);
            public void Dispose() { }
        }

        /// <summary>
        /// Runs the service dll as its own process. Stderr is read asynchronously while stdout is
        /// read to the end, so neither full pipe can stall the child.
        /// </summary>
        private static (int ExitCode, string Output) RunService(params string[] args)
        {
            var dir = AppContext.BaseDirectory;
            var startInfo = new ProcessStartInfo("dotnet") { WorkingDirectory = dir, RedirectStandardOutput = true, RedirectStandardError = true };
            startInfo.ArgumentList.Add(System.IO.Path.Combine(dir, "Brarovo.Front.Api.DevicesService.dll"));
            foreach (var arg in args)
                startInfo.ArgumentList.Add(arg);
            using var process = Process.Start(startInfo);
            var stderr = process.StandardError.ReadToEndAsync();
            var output = process.StandardOutput.ReadToEnd() + stderr.Result;
            process.WaitForExit();
            return (process.ExitCode, output);
        }

        [Fact]
        public void Each_swipe_is_sent_as_the_MsrEventData_json_the_notifier_reads()
        {
            // Program's members are non-public, so reflection is used. Its static logger is set
            // first because the service's startup does not run here.
            var program = typeof(MagnetStripReader).Assembly.GetType("Brarovo.Front.Api.DevicesService.Program");
            program.GetField("logger", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, LogManager.GetLogger("DevicesService"));
            var notify = program.GetMethod("NotifySucrubers", BindingFlags.NonPublic | BindingFlags.Static);
            var mailBox = new RecordingMailBox();

            using (var reader = new MagnetStripReader("Msr1", LogManager.GetLogger("DevicesService")))
            {
                reader.MagnetStripCardReaded.Subscribe(data => notify.Invoke(null, new object[] { data, mailBox }));
                // The device named "Msr1" comes from PosExplorer. Swipe feeds both tracks as one
                // card read.
                var msr = (Msr)new PosExplorer().CreateInstance(new PosExplorer().GetDevice("Msr", "Msr1"));
                msr.Swipe(Encoding.ASCII.GetBytes("%B4000^MANAGER^?"), Encoding.ASCII.GetBytes(";4000=1234?"));
                // the reader re-enables data events after each card, so the next one is reported too
                msr.Swipe(Encoding.ASCII.GetBytes("%B5000^CASHIER^?"), Encoding.ASCII.GetBytes(";5000=9876?"));
            }

            Assert.Equal(2, mailBox.Sent.Count);
            var first = JsonConvert.DeserializeObject<MsrEventData>(mailBox.Sent[0]);
            Assert.Equal(("%B4000^MANAGER^?", ";4000=1234?"), (first.TrackDataString1, first.TrackDataString2));
            var second = JsonConvert.DeserializeObject<MsrEventData>(mailBox.Sent[1]);
            Assert.Equal(";5000=9876?", second.TrackDataString2);
            // Each swipe gets its own EventId, even though both come from one reader.
            Assert.NotEqual(first.EventId, second.EventId);
        }

        [Fact]
        public void Service_needs_both_options_then_opens_the_reader_and_reaches_the_mailbox()
        {
            // Without -m the option parser stops the run before the reader is ever looked up.
            var missing = RunService("-l", "Msr1");
            Assert.Contains("Required option 'm, memory-name' is missing.", missing.Output);
            Assert.DoesNotContain("Try to get DeviceInfo", missing.Output);

            if (OperatingSystem.IsWindows())
                return; // there the service keeps running with its mailbox
            // Off Windows the mailbox cannot be made. The process gets past init, then exits
            // non-zero.
            var run = RunService("-l", "Msr1", "-m", "CalvaraMsr");
            Assert.NotEqual(0, run.ExitCode);
            Assert.Contains("Succes init!", run.Output);
            Assert.Contains("PlatformNotSupportedException", run.Output);
        }
    }
}
