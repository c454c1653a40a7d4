/*
 * Checks several small shared helpers, one behaviour per test: the error collection's change
 * event, the CRC-8 and SHA-1 helpers, colour-to-hex conversion, the keep-awake native call and the
 * Authenticode check. Tests that touch the disk make their own temporary files and delete them in
 * finally blocks, so a failed assertion leaves nothing behind.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using Norvator.Common.Errors;
using Norvator.Common.Utils;
using Xunit;

namespace Norvator.Tests
{
    public class ErrorsAndUtilsTests
    {
        [Fact]
        public void ErrorCollection_RaisesOnChangeOnly()
        {
            var errors = new ErrorCollection();
            var raised = new List<Error>();
            object sender = null;
            // The handler records both the sender and each raised Error, so the test can check
            // what is reported and who reports it.
            errors.OnErrorChanged += (s, e) => { sender = s; raised.Add(e.ErrorState); };

            errors[ErrorCondition.NO_PUMP].Active = true;
            // Setting the same value a second time is not a change, so it must not raise again.
            errors[ErrorCondition.NO_PUMP].Active = true;
            // PoweredOff starts inactive, so setting it false changes nothing and raises nothing.
            errors[ErrorCondition.PoweredOff].Active = false;

            Assert.Single(raised);
            // The event is raised by the collection, not by the individual Error whose state
            // changed.
            Assert.Same(errors, sender);
            Assert.Equal(ErrorCondition.NO_PUMP, raised[0].Condition);
            Assert.True(raised[0].Active);

            // Going back to inactive is a real change and raises a second event carrying Active
            // false.
            errors[ErrorCondition.NO_PUMP].Active = false;
            Assert.Equal(2, raised.Count);
            Assert.False(raised[1].Active);
        }

        [Fact]
        public void CRC8_KnownVector()
        {
            // One fixed ASCII input is checked against one fixed expected byte.
            Assert.Equal((byte)0xF4, ByteHelper.CRC8(Encoding.ASCII.GetBytes("123456789")));
        }

        [Fact]
        public void ToHexValue_RoundTripsThroughFromHtml()
        {
            Color translucent = Color.FromArgb(0x80, 0x01, 0x02, 0x03);
            Color opaque = Color.FromArgb(0x36, 0xFF, 0xFF);

            // Each colour is written with ToHexValue and read back with ColorTranslator.FromHtml,
            // so the hex text has to be in a form FromHtml accepts.
            Assert.Equal(Color.Transparent, ColorTranslator.FromHtml(ColorHelper.ToHexValue(Color.Transparent)));
            Assert.Equal(opaque, ColorTranslator.FromHtml(opaque.ToHexValue()));
            // This is compared by ARGB value only, so it passes exactly when the 0x80 alpha
            // survives the round trip.
            Assert.Equal(translucent.ToArgb(), ColorTranslator.FromHtml(translucent.ToHexValue()).ToArgb());
        }

        [Fact]
        public void SHA1_MissingFileIsEmptyAndDiffersFromAFile()
        {
            // A fresh GUID in the name gives a path that does not exist; the file is never
            // created, so it needs no cleanup.
            string missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
            string present = Path.GetTempFileName();
            try
            {
                File.WriteAllText(present, "abc");

                Assert.Equal(string.Empty, ByteHelper.SHA1(missing));
                // The expected value is the SHA-1 digest of "abc" in uppercase hex, so the helper
                // hashes the file's bytes.
                Assert.Equal("A9993E364706816ABA3E25717850C26C9CD0D89D", ByteHelper.SHA1(present));
            }
            finally
            {
                File.Delete(present);
            }
        }

        [Fact]
        public void KeepSystemAwake_DoesNotThrow()
        {
            NativeMethods.EXECUTION_STATE state = NativeMethods.KeepSystemAwake();

            // Only on Mono is the returned state pinned to ES_NONE; elsewhere the test only
            // requires that the call does not throw.
            if (Type.GetType("Mono.Runtime") != null)
            {
                Assert.Equal(NativeMethods.EXECUTION_STATE.ES_NONE, state);
            }
        }

        [Fact]
        public void Authenticode_UnsignedFileIsNotTrusted()
        {
            string path = Path.GetTempFileName();
            try
            {
                // A few bytes with no signature are enough for the trust check to fail.
                File.WriteAllBytes(path, new byte[] { 0x4D, 0x5A, 0x00, 0x01 });

                Assert.False(Authenticode.IsTrusted(path));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
