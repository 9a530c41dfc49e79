/*
 * Tests device behaviour against simulated readers, where index 0 and index 1 are different
 * devices. Host.TakeLog returns what the simulation recorded since the last take. Each test
 * therefore drains the log just before the calls it checks. Every test opens its own
 * DocumentReader in a using block.
 */
using System.Collections.Generic;
using System.Linq;
using Pr22.Apiclass;
using Pr22.Exceptions;
using Xunit;
using Color = Pr22.Device.StatusLed.Color;

namespace Pr22.Tests
{
    public class DeviceTests
    {
        [Fact]
        public void StatusLedsComeFromTheDevice()
        {
            using (DocumentReader reader = new DocumentReader())
            {
                // Device 0 reports five LEDs in this order, and the last two are the System and
                // Buzzer entries.
                Assert.Equal(new[] { Color.OG, Color.ORG, Color.Green, Color.System, Color.Buzzer },
                    reader.UseDevice(0).Device.StatusLeds.Select(l => l.Light));
                // Closes device 0 before selecting device 1, which reports an empty LED list.
                reader.Close();
                Assert.Empty(reader.UseDevice(1).Device.StatusLeds);
            }
        }

        [Fact]
        public void TurnChecksTheColourAndReachesTheDevice()
        {
            using (DocumentReader reader = new DocumentReader())
            {
                List<Device.StatusLed> leds = reader.UseDevice(0).Device.StatusLeds;
                Host.TakeLog();
                leds[0].Turn(Color.Green);
                leds[1].Turn(Color.Red);
                leds[2].Turn(Color.Off);
                // mask has one bit per LED position, so leds 0, 1 and 2 give 1, 2 and 4. Turning a
                // LED off sends color 0.
                Assert.Equal("Simulated reader A: led mask=1 color=129\nSimulated reader A: led mask=2 color=130\n"
                    + "Simulated reader A: led mask=4 color=0\n", Host.TakeLog());
                // LED 0 takes Green but not Red, and LED 2 does not take Blue, so colours are
                // checked per LED. System gives ProgramFault and Buzzer gives InvalidFunction. The
                // empty log at the end shows that none of these failing calls reached the device.
                Assert.Throws<InvalidParameter>(() => leds[0].Turn(Color.Red));
                Assert.Throws<InvalidParameter>(() => leds[2].Turn(Color.Blue));
                Assert.Throws<ProgramFault>(() => leds[3].Turn(Color.On));
                Assert.Throws<InvalidFunction>(() => leds[4].Turn(Color.Off));
                reader.Close();
                reader.UseDevice(1);
                // An LED object taken from device 0 throws InvalidParameter once device 1 is in
                // use.
                Assert.Throws<InvalidParameter>(() => leds[0].Turn(Color.Green));
                Assert.Equal("", Host.TakeLog());
            }
        }

        [Fact]
        public void BlinkGivesTheDeviceTheSampleAndCount()
        {
            using (DocumentReader reader = new DocumentReader())
            {
                Device.StatusLed led = reader.UseDevice(0).Device.StatusLeds[2];
                Host.TakeLog();
                led.Blink(Color.Green, new[] { 100, 50, 100 }, 3);
                // mask=4 addresses the LED at index 2, and the sample durations pass through in
                // order with the iteration count.
                Assert.Equal("Simulated reader A: blink mask=4 color=129 coding=1 sample=100,50,100 iteration=3\n", Host.TakeLog());
            }
        }

        [Fact]
        public void SuspendAndWakeUpReachTheDevice()
        {
            using (DocumentReader reader = new DocumentReader())
            {
                Device device = reader.UseDevice(1).Device;
                Host.TakeLog();
                device.Suspend();
                device.WakeUp();
                Assert.Equal("Simulated reader B: suspend\nSimulated reader B: wakeup\n", Host.TakeLog());
            }
        }

        [Fact]
        public void ProcessesAreCancelledWaitedAndAsked()
        {
            using (DocumentReader reader = new DocumentReader())
            {
                reader.UseDevice(1);
                Host.TakeLog();
                reader.CancelProcess(AsyncId.PR_PROCESS_PROCESS);
                reader.CancelProcess(AsyncId.PR_PROCESS_SEARCH);
                // Cancelling the PROCESS id logs nothing; only cancelling the search sends a stop
                // to the device.
                Assert.Equal("Simulated reader B: search stop\n", Host.TakeLog());
                reader.WaitProcess(AsyncId.PR_PROCESS_SEARCH);
                // Once the wait returns, the search process reports state 0.
                Assert.Equal(0, reader.GetProcessState(AsyncId.PR_PROCESS_SEARCH));
            }
        }
    }
}
