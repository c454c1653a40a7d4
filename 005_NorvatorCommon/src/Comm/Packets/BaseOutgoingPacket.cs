using System;

namespace Norvator.Common.Comm.Packets
{
    /// <summary>
    /// One command waiting in DataDaemon's send queue, with its per-transport send state. The
    /// sequence number is fixed by the first send (Committed) and reused on the other transports.
    /// </summary>
    public abstract class BaseOutgoingPacket
    {
        private readonly Action onSent;
        private readonly DateTimeOffset timeCreated = DateTimeOffset.UtcNow;
        private SendFlags flags = SendFlags.None;
        private byte sequenceNumber;

        public byte Destination { get; private set; }

        /// <summary>
        /// True once the packet has gone out on any transport.
        /// </summary>
        public bool Committed { get; private set; }

        /// <summary>
        /// A radio-only packet: it is never put on cell/sat, TCP or CLI.
        /// </summary>
        public bool RadioInit { get; protected set; }

        public bool SubmittedOnRadio { get { return (flags & SendFlags.SubmittedOnRadio) != 0; } }
        public bool SubmittedOnCellSat { get { return (flags & SendFlags.SubmittedOnCellSat) != 0; } }
        public bool SubmittedOnTCP { get { return (flags & SendFlags.SubmittedOnTCP) != 0; } }
        public bool SubmittedOnCLI { get { return (flags & SendFlags.SubmittedOnCLI) != 0; } }
        public bool TimedOut { get { return (flags & SendFlags.TimedOut) != 0; } }

        /// <summary>
        /// When the packet became Completed; MaxValue until then.
        /// </summary>
        public DateTimeOffset TimeCompleted { get; private set; } = DateTimeOffset.MaxValue;

        public TimeSpan Age
        {
            get { return DateTimeOffset.UtcNow - timeCreated; }
        }


        protected BaseOutgoingPacket(byte destination, Action onSent)
        {
            Destination = destination;
            this.onSent = onSent;
        }


        public byte GetSequenceNumber()
        {
            return sequenceNumber;
        }


        public void SetSequenceNumber(byte sq)
        {
            sequenceNumber = sq;
        }


        /// <summary>
        /// Records a send. The first send commits the packet and runs the sent callback once; the
        /// send that completes it stamps TimeCompleted.
        /// </summary>
        public void UpdateState(SendFlags flags, bool radio, bool cellSat, bool internet, bool cli)
        {
            this.flags |= flags;

            if (!Committed)
            {
                Committed = true;
                onSent?.Invoke();
            }

            if (TimeCompleted == DateTimeOffset.MaxValue && Completed(radio, cellSat, internet, cli))
            {
                TimeCompleted = DateTimeOffset.UtcNow;
            }
        }


        /// <summary>
        /// True when the packet has gone out on every enabled transport. Cell/sat and TCP reach the
        /// same gateway, and the send loop never puts a packet sent over TCP on cell/sat, so a send
        /// on either one covers both. A RadioInit packet needs only the radio.
        /// </summary>
        public bool Completed(bool radio, bool cellSat, bool internet, bool cli)
        {
            if (radio && !SubmittedOnRadio) return false;
            if (RadioInit) return true;
            if ((cellSat || internet) && !SubmittedOnCellSat && !SubmittedOnTCP) return false;
            if (cli && !SubmittedOnCLI) return false;
            return true;
        }


        /// <summary>
        /// Gives up on the packet; the next cleanup removes it.
        /// </summary>
        public void MarkForDeletion()
        {
            flags |= SendFlags.TimedOut;
        }


        /// <summary>
        /// True when value would do the same job, so a queued, uncommitted copy can be dropped.
        /// </summary>
        internal abstract bool Equivalent(BaseOutgoingPacket value);
    }
}
