// Stand-in for the device API's magnetic-stripe reader: open, claim, enable, and Swipe reports a card
// the way the reader does (data events, then data events off until the application enables them again).
// Once the application listens to its data events, each line typed on the console is a swipe: "track1;track2".
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;

namespace Microsoft.PointOfService
{
    public class Msr
    {
        private readonly Queue<(byte[] Track1, byte[] Track2)> input = new Queue<(byte[], byte[])>();
        private bool dataEventEnabled;
        private int lastEventId;

        public bool Claimed { get; private set; }
        public bool DeviceEnabled { get; set; }
        public bool FreezeEvents { get; set; }
        public bool AutoDisable { get; set; }
        public byte[] Track1Data { get; private set; } = Array.Empty<byte>();
        public byte[] Track2Data { get; private set; } = Array.Empty<byte>();

        /// <summary>
        /// Enabling delivers the oldest swipe still held.
        /// </summary>
        public bool DataEventEnabled
        {
            get => dataEventEnabled;
            set
            {
                dataEventEnabled = value;
                Deliver();
            }
        }

        private EventHandler<DataEventArgs> dataEvent;
        private int consoleRead;

        public event EventHandler<DataEventArgs> DataEvent
        {
            add
            {
                dataEvent += value;
                if (Interlocked.Exchange(ref consoleRead, 1) == 0)
                    new Thread(ReadConsole) { IsBackground = true }.Start();
            }
            remove => dataEvent -= value;
        }
        public event EventHandler<DeviceErrorEventArgs> ErrorEvent;

        public void Open() { }

        public void Claim(int timeout) => Claimed = true;

        public void Release() => Claimed = false;

        public void Close()
        {
            Claimed = false;
            DeviceEnabled = false;
            dataEventEnabled = false;
            ClearInput();
        }

        public void ClearInput()
        {
            lock (input)
                input.Clear();
        }

        /// <summary>
        /// A card swiped through the reader: ignored while the device is disabled, held until data
        /// events are enabled; a swipe with no track read is reported as an error.
        /// </summary>
        public void Swipe(byte[] track1, byte[] track2)
        {
            if (!Claimed || !DeviceEnabled)
                return;
            if ((track1?.Length ?? 0) == 0 && (track2?.Length ?? 0) == 0)
            {
                ErrorEvent?.Invoke(this, new DeviceErrorEventArgs(Interlocked.Increment(ref lastEventId), "NoTrackRead"));
                return;
            }
            lock (input)
                input.Enqueue((track1 ?? Array.Empty<byte>(), track2 ?? Array.Empty<byte>()));
            Deliver();
        }

        private void Deliver()
        {
            lock (input)
            {
                if (!dataEventEnabled || FreezeEvents || !DeviceEnabled || input.Count == 0)
                    return;
                (Track1Data, Track2Data) = input.Dequeue();
                dataEventEnabled = false;
                if (AutoDisable)
                    DeviceEnabled = false;
            }
            dataEvent?.Invoke(this, new DataEventArgs(Interlocked.Increment(ref lastEventId)));
        }

        /// <summary>
        /// The text before the first ';' is track 1, the rest track 2; the console's end stops the reading.
        /// </summary>
        private void ReadConsole()
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var tracks = line.Split(';', 2);
                Swipe(Encoding.ASCII.GetBytes(tracks[0]), Encoding.ASCII.GetBytes(tracks.Length > 1 ? tracks[1] : string.Empty));
            }
        }
    }

    public class DataEventArgs : EventArgs
    {
        public DataEventArgs(int eventId) => EventId = eventId;

        public int EventId { get; }
    }

    public class DeviceErrorEventArgs : EventArgs
    {
        public DeviceErrorEventArgs(int eventId, string errorCode)
        {
            EventId = eventId;
            ErrorCode = errorCode;
        }

        public int EventId { get; }
        public string ErrorCode { get; }
    }
}
