/*
 * Exercises DocumentReader against the two devices the native library lists. It covers loading
 * properties from a file, version queries, choosing a device by index or name and releasing it
 * with Close. It also covers the card readers and certificate managers that belong to the chosen
 * device, and walking device information as a Variant tree.
 */
using System.Collections.Generic;
using System.Linq;
using Pr22.ECardHandling;
using Pr22.Exceptions;
using Pr22.Prins;
using Pr22.Util;
using Xunit;

namespace Pr22.Tests
{
    public class ReaderTests
    {
        [Fact]
        public void OpensWithPropertiesAndGivesVersions()
        {
            string file = System.IO.Path.GetTempFileName();
            // The constructor taking a path loads key=value lines from it, and a path that does
            // not exist throws General.
            System.IO.File.WriteAllText(file, "colour=blue\n");
            using (DocumentReader reader = new DocumentReader(file))
                Assert.Equal("blue", reader.GetProperty("colour"));
            Assert.Throws<General>(() => new DocumentReader(file + ".missing"));
            using (DocumentReader reader = new DocumentReader())
            {
                reader.SetProperty("colour", "red");
                Assert.Equal("red", reader.GetProperty("colour"));
                // GetVersion takes a component letter: 'A' yields a four-part version, 'S' a
                // three-part one, and an unknown letter an empty string rather than an exception.
                Assert.Equal("1.0.0.0", reader.GetVersion('A'));
                Assert.Equal("1.0.0", reader.GetVersion('S'));
                Assert.Equal("", reader.GetVersion('x'));
            }
        }

        [Fact]
        public void ListsBothDevices()
        {
            // Later tests select by index, so this order matters: 1 means "Simulated reader B".
            Assert.Equal(new[] { "Simulated reader A", "Simulated reader B" }, DocumentReader.GetDeviceList());
        }

        [Fact]
        public void UsesDeviceByNumberOrName()
        {
            using (DocumentReader reader = new DocumentReader())
            {
                // Until UseDevice succeeds, Device throws NoSuchDevice; UseDevice returns the
                // reader itself, so calls chain.
                Assert.Throws<NoSuchDevice>(() => reader.Device.ToString());
                Assert.Equal("Simulated reader B", reader.UseDevice(1).Device.ToString());
                // Close releases device B so the same reader can select A next, here by name.
                reader.Close();
                Assert.Equal("Simulated reader A", reader.UseDevice("Simulated reader A").Device.Info.DeviceName);
                // A negative index is rejected as an invalid parameter, while an index past the
                // two listed devices or an unknown name gives NoSuchDevice.
                Assert.Throws<InvalidParameter>(() => reader.UseDevice(-1));
                Assert.Throws<NoSuchDevice>(() => reader.UseDevice(2));
                Assert.Throws<NoSuchDevice>(() => reader.UseDevice("no such reader"));
            }
        }

        [Fact]
        public void CloseReleasesTheDevice()
        {
            // Without a using block the test can call Close and then Dispose, showing Close alone
            // returns the reader to the no-device state and Dispose after Close does not throw.
            DocumentReader reader = new DocumentReader();
            Assert.Equal("Simulated reader B", reader.UseDevice(1).Device.ToString());
            reader.Close();
            Assert.Throws<NoSuchDevice>(() => reader.Device.ToString());
            reader.Dispose();
        }

        [Fact]
        public void ReadersFollowTheDeviceAndCloseInTheHost()
        {
            using (DocumentReader reader = new DocumentReader())
            {
                Assert.Throws<NoSuchDevice>(() => reader.Readers);
                // Each device reports its own card readers: B has one RFID reader, A has three of
                // different types.
                Assert.Equal(new[] { "RFIDReader RFID reader B" }, Describe(reader.UseDevice(1).Readers));
                reader.Close();
                // Taking the log here drops the entries from closing B, so the later check sees
                // only what closing A did.
                Host.TakeLog();
                Assert.Equal(new[] { "RFIDReader RFID reader A", "ContactReader Contact reader A", "MagneticReader MS Reader" },
                    Describe(reader.UseDevice(0).Readers));
                reader.Close();
                // Close shuts every card reader of the device in list order, one log line per
                // reader prefixed with the device name.
                Assert.Equal("Simulated reader A: cardreader close RFID reader A\nSimulated reader A: cardreader close Contact reader A\n"
                    + "Simulated reader A: cardreader close MS Reader\n", Host.TakeLog());
            }
        }

        /// <summary>
        /// Pairs each reader's Type with its string form so lists compare as plain strings; the
        /// lazy result is enumerated by Assert.Equal.
        /// </summary>
        private static IEnumerable<string> Describe(List<ECardReader> readers)
        {
            return readers.Select(r => r.Type + " " + r);
        }

        [Fact]
        public void PartsAndCertificatesBelongToTheDevice()
        {
            using (DocumentReader reader = new DocumentReader())
            {
                // The per-device certificate manager needs a selected device; it reports
                // Scope.DocumentReader and the device name as Owner, while the global one reports
                // Scope.Global.
                Assert.Throws<NoSuchDevice>(() => reader.CertificateManager);
                reader.UseDevice(1);
                // Scanner and Engine return the same object on every access.
                Assert.Same(reader.Scanner, reader.Scanner);
                Assert.Same(reader.Engine, reader.Engine);
                Assert.Equal(Certificates.Scope.Global, reader.GlobalCertificateManager.Usage);
                Certificates certificates = reader.CertificateManager;
                Assert.Equal(Certificates.Scope.DocumentReader, certificates.Usage);
                Assert.Equal("Simulated reader B", certificates.Owner);
            }
        }

        [Fact]
        public void VariantNavigatesTheDeviceInformation()
        {
            using (DocumentReader reader = new DocumentReader())
            {
                // Device A's information converts to a Variant whose root holds 0 and has one
                // child with the status LED values.
                Variant info = reader.UseDevice(0).Device.Info.ToVariant();
                int[] leds = { 2, 3, 129, 16, 192 };
                Assert.Equal(0, info.ToInt());
                Assert.Equal(1, info.NChildren);
                // The same child is reached by position, by GetChild, by member with the tag, and
                // by the path "C,D=" plus the tag.
                Assert.Equal(leds, info[0].ToIntArray());
                Assert.Equal(leds, info.GetChild(0).ToIntArray());
                Assert.Equal(leds, info.member(Tags.HWC_STATUSLED).ToIntArray());
                Assert.Equal(leds, info.GetItemByPath("C,D=" + Tags.HWC_STATUSLED).ToIntArray());
                // A path with other parts, and GetChild with the tag and 1, both throw General.
                Assert.Throws<General>(() => info.GetItemByPath("L,D=" + Tags.HWC_STATUSLED + ",X=1"));
                Assert.Throws<General>(() => info.GetChild(Tags.HWC_STATUSLED, 1));
            }
        }
    }
}
