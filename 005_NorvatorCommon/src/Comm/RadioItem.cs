/*
 * Tracks one radio by MAC address and trimmed name, keeping its latest link statistics and a
 * newest-first history of them. SetStats overwrites the current values and the Stats text, and
 * Record then copies those values with a UTC time into History, so Record must follow SetStats to
 * capture new values. RSSI bytes are shown as percentages, where a lower byte means a higher
 * percent.
 */
using System;
using System.Collections.Generic;

namespace Norvator.Common.Comm
{
    public class RadioItem
    {
        string stats = "[No Information]";
        public MAC Address { get; private set; }
        public string Name { get; private set; }

        public string Stats
        {
            get { return stats; }
        }

        /// <summary>
        /// 255 maps to 0 percent, so these start as no signal.
        /// </summary>
        byte rx = 255;
        byte tx = 255;
        bool pass;
        bool cableIssue;
        int score;
        int power;

        const float SIGNAL_MIN = 255;
        public const int MAX_HISTORY = 100;

        public LinkedList<RadioItemHistory> History { get; private set; } = new LinkedList<RadioItemHistory>();

        public void SetStats(bool pass, bool cableIssue, byte tx, byte rx, int score, int power)
        {
            this.pass = pass;
            this.tx = tx;
            this.rx = rx;
            this.score = score;
            this.power = power;
            this.cableIssue = cableIssue;
            stats = $"Score:{score,3:##0}  Power:{power,3:##0}";
        }

        public int Score { get { return score; } }
        public int Power { get { return power; } }

        public int TX_Percent { get { return RSSIToPercent(tx); } }
        public int RX_Percent { get { return RSSIToPercent(rx); } }

        /// <summary>
        /// Inverts and scales the byte: 51 gives (255-51)*100/255 = 80, and the clamp keeps the
        /// result within 0 to 100.
        /// </summary>
        int RSSIToPercent(byte signalValue)
        {
            //get % by max of 255
            float result = (SIGNAL_MIN - signalValue) * 100 / SIGNAL_MIN;
            return (int)Math.Min(Math.Max(0, result), 100);
        }
        public RadioItem(byte[] address, string name)
        {
            Address = new MAC(address);
            Name = name;
            // Null or whitespace becomes empty, so Trim never runs on null.
            if (string.IsNullOrWhiteSpace(Name))
                Name = "";
            Name = Name.Trim();
        }
        public override string ToString()
        {
            if (string.IsNullOrWhiteSpace(Name))
                return string.Format("{0}", Address);
            else
                return string.Format("{0}: {1}", Name, Address);
        }

        public void Record()
        {
            History.AddFirst(new RadioItemHistory(pass, cableIssue, tx, rx, score, power, DateTimeOffset.UtcNow));
            // Newest entries are first, so removing from the end drops the oldest once there are
            // more than MAX_HISTORY entries.
            while (History.Count > MAX_HISTORY)
                History.RemoveLast();
        }
    }
    /// <summary>
    /// Immutable snapshot written by Record; TX and RX hold the raw RSSI bytes, not percentages.
    /// </summary>
    public struct RadioItemHistory
    {
        public readonly bool Pass;
        public readonly int TX;
        public readonly int RX;
        public readonly int Score;
        public readonly int Power;
        public readonly bool CableIssue;
        public readonly DateTimeOffset Time;
        public RadioItemHistory(bool pass, bool cableIssue, int tx, int rx, int score, int power, DateTimeOffset time)
        {
            Pass = pass;
            TX = tx;
            RX = rx;
            Score = score;
            Power = power;
            Time = time;
            CableIssue = cableIssue;
        }
    }
}
