using System.IO.MemoryMappedFiles;
using System.Reflection;
using System.Threading;
using InterProcessCommunication;
using Xunit;

namespace TordeNo.Tests.Base
{
    public class MailBoxCancelTests
    {
        [Fact]
        public void A_cancelled_wait_answers_null_as_the_notifiers_card_loop_reads_no_message()
        {
            var file = MemoryMappedFile.CreateNew(null, 100);
            // The constructor is not public, so it is reached by reflection; [0] assumes the first
            // non-public instance constructor is this four-argument one.
            var box = (MailBox)typeof(MailBox).GetConstructors(BindingFlags.NonPublic | BindingFlags.Instance)[0]
                .Invoke(new object[] { new Semaphore(1, 1), new Semaphore(0, 1), file, file.CreateViewAccessor() });
            using var cts = new CancellationTokenSource();
            var answer = "none yet";
            var waiting = new Thread(() => answer = box.WaitContent(cts.Token));
            waiting.Start();
            // Cancelling may land before or after the thread starts waiting; either way the answer
            // must be null, and Join bounds a hang to 5 s.
            cts.Cancel();
            Assert.True(waiting.Join(5000));
            Assert.Null(answer);

            // After a cancelled wait the box still carries a message both ways.
            box.SendContent("card", CancellationToken.None);
            Assert.Equal("card", box.WaitContent(CancellationToken.None));
            box.Dispose();
        }
    }
}
