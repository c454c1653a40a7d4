/*
 * Immutable event data holding a pass flag, two RSSI bytes, a score, a power value and a routed
 * flag, all set once by a constructor and shown as one fixed-width line by ToString.
 */
using System;

namespace Norvator.Common.Comm
{
    public class PongEventArgs : System.EventArgs
    {
        public bool Pass { get; private set; }
        public byte RSSI_TX { get; private set; }
        public byte RSSI_RX { get; private set; }
        public int Score { get; private set; }
        public int Power { get; private set; }
        public bool Routed { get; private set; }

        /// <summary>
        /// Leaves Routed at its default of false.
        /// </summary>
        public PongEventArgs(bool pass, byte rssi_tx, byte rssi_rx, int score, int currentPower)
        {
            Pass = pass;
            RSSI_TX = rssi_tx;
            RSSI_RX = rssi_rx;
            Score = score;
            Power = currentPower;
        }

        public PongEventArgs(bool pass, byte rssi_tx, byte rssi_rx, int score, int currentPower, bool routed)
        {
            Pass = pass;
            RSSI_TX = rssi_tx;
            RSSI_RX = rssi_rx;
            Score = score;
            Power = currentPower;
            Routed = routed;
        }

        public override string ToString()
        {
            var s = Pass ? "OK" : "FAIL";
            // Status is left-aligned in four characters and numbers are zero-padded to three
            // digits, so pass with Tx 5, Rx 40, Score 7 and Power 12 gives "OK   Tx:005 Rx:040
            // Score:007 Power:012"; Routed is not shown.
            return $"{s,-4} Tx:{RSSI_TX:000} Rx:{RSSI_RX:000} Score:{Score:000} Power:{Power:000}";
        }
    }
}
