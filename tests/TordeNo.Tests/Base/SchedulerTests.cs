using System.Threading;
using ComponentBase;
using Xunit;

namespace TordeNo.Tests.Base
{
    public class SchedulerTests
    {
        private sealed class TextData : Data
        {
            public string Text;
            /// <summary>
            /// The cast throws if a different Data type is passed.
            /// </summary>
            public override void Copy(Data data) => Text = ((TextData)data).Text;
        }

        private sealed class OtherData : Data
        {
        }

        /// <summary>Sends one value once.</summary>
        private sealed class Sender : Component
        {
            public bool Sent;
            public Sender(Data data, string text)
            {
                var output = new Output(this) { Data = data };
                if (data is TextData textData) textData.Text = text;
                Messages.Add(output);
            }

            private sealed class Output : OutputMessage
            {
                public Output(Component c) : base(c) { }
                /// <summary>
                /// True only until Write sets Sent, so the sender offers its message once, which
                /// keeps Reads at exactly 1.
                /// </summary>
                public override bool CalculateCondition() => !((Sender)Component).Sent;
                public override void Write() => ((Sender)Component).Sent = true;
            }
        }

        private sealed class Receiver : Component
        {
            public string Received;
            public int Reads;
            public Receiver(Data data) => Messages.Add(new Input(this) { Data = data });

            private sealed class Input : InputMessage
            {
                public Input(Component c) : base(c) { }
                /// <summary>
                /// Always ready, so any pairing that is not made comes from the data type or the
                /// component, not from this condition.
                /// </summary>
                public override bool CalculateCondition() => true;
                public override void Read()
                {
                    var receiver = (Receiver)Component;
                    receiver.Reads++;
                    // The "as" cast leaves Received null for any data that is not TextData.
                    receiver.Received = (Data as TextData)?.Text;
                }
            }
        }

        [Fact]
        public void Messages_pair_only_on_the_same_data_type()
        {
            var scheduler = new Scheduler();
            var receiver = new Receiver(new TextData());
            // This receiver is always ready but holds OtherData, so it must stay at 0 reads.
            var other = new Receiver(new OtherData());
            scheduler.AddComponent(receiver);
            scheduler.AddComponent(other);
            scheduler.AddComponent(new Sender(new TextData(), "hello"));

            // The test expects Start to return once nothing more pairs; otherwise it would hang
            // here.
            scheduler.Start(CancellationToken.None);

            Assert.Equal("hello", receiver.Received);
            Assert.Equal(1, receiver.Reads);
            Assert.Equal(0, other.Reads);
        }

        [Fact]
        public void A_component_never_pairs_with_itself_and_disposing_ends_its_messages()
        {
            var scheduler = new Scheduler();
            var receiver = new Receiver(new TextData());
            var sender = new Sender(new TextData(), "x");
            // The receiver's input is put on the sender itself, so input and output share one
            // component and must not pair.
            sender.Messages.AddRange(receiver.Messages);
            scheduler.AddComponent(sender);

            scheduler.Start(CancellationToken.None);

            Assert.Equal(0, receiver.Reads);
            scheduler.Dispose();
            Assert.True(sender.IsDisposed);
            // After Dispose, the component's messages refuse further use.
            Assert.Throws<System.ObjectDisposedException>(() => sender.CalculateConditions());
        }
    }
}
