/*
 * Checks that DocumentReader turns each native event, raised through Host.stub_fire with an event
 * id and two integer parameters, into the matching .NET event with typed arguments built from
 * those parameters. It also checks that the reader's event_filter property tracks which events
 * have subscribers. Results are checked right after each stub_fire call, so the tests rely on
 * delivery finishing before that call returns.
 */
using System;
using System.Collections.Generic;
using Pr22.ECardHandling;
using Pr22.Events;
using Pr22.Exceptions;
using Pr22.Imaging;
using Pr22.Util;
using Xunit;

namespace Pr22.Tests
{
    public class EventTests
    {
        [Fact]
        public void EachEventReachesItsSubscriberWithItsArguments()
        {
            using (DocumentReader reader = new DocumentReader())
            {
                // All sixteen handlers append to one list, so its length shows how many handlers
                // ran for each fire.
                List<EventArgs> got = new List<EventArgs>();
                reader.ScanStarted += (s, e) => got.Add(e);
                reader.ImageScanned += (s, e) => got.Add(e);
                reader.PageScanned += (s, e) => got.Add(e);
                reader.DocFrameFound += (s, e) => got.Add(e);
                reader.PreviewCaptured += (s, e) => got.Add(e);
                reader.DocumentStateChanged += (s, e) => got.Add(e);
                reader.KeyPressed += (s, e) => got.Add(e);
                reader.PowerChanged += (s, e) => got.Add(e);
                reader.Connection += (s, e) => got.Add(e);
                reader.AuthBegin += (s, e) => got.Add(e);
                reader.AuthWaitForInput += (s, e) => got.Add(e);
                reader.AuthDone += (s, e) => got.Add(e);
                reader.ReadBegin += (s, e) => got.Add(e);
                reader.ReadDone += (s, e) => got.Add(e);
                reader.FileChecked += (s, e) => got.Add(e);
                reader.DeviceUpdate += (s, e) => got.Add(e);
                // Each call remembers the list length, raises the native event, requires exactly
                // one new entry and returns it, so a second handler reacting, or none, fails
                // inside the helper.
                Func<Event, int, int, EventArgs> fire = (ev, p1, p2) =>
                {
                    int count = got.Count;
                    Host.stub_fire((int)ev, p1, p2);
                    Assert.Equal(count + 1, got.Count);
                    return got[count];
                };

                // For single-value events the first parameter becomes the argument property, e.g.
                // ScanStarted with 3 gives Page 3.
                Assert.Equal(3, ((PageEventArgs)fire(Event.ScanStarted, 3, 0)).Page);
                Assert.Equal(4, ((PageEventArgs)fire(Event.DocFrameFound, 4, 0)).Page);
                // Image events take the page from the first parameter and read the second either
                // as a Light (ImageScanned, 8) or as a result code (PageScanned, 22 gives EINVAL).
                ImageEventArgs image = (ImageEventArgs)fire(Event.ImageScanned, 1, 8);
                Assert.Equal((1, (Light)8), (image.Page, image.Light));
                image = (ImageEventArgs)fire(Event.PageScanned, 2, 22);
                Assert.Equal((2, ErrorCodes.EINVAL), (image.Page, image.Result));
                Assert.IsType<PreviewEventArgs>(fire(Event.PreviewCaptured, 0, 0));
                // Some Event ids differ from the .NET event names: MotionDetection arrives through
                // DocumentStateChanged, Button through KeyPressed and Power through PowerChanged.
                Assert.Equal((PresenceState)1, ((MotionEventArgs)fire(Event.MotionDetection, 1, 0)).State);
                ButtonEventArgs button = (ButtonEventArgs)fire(Event.Button, 5, 1);
                Assert.Equal((5, 1), (button.Key, button.State));
                PowerEventArgs power = (PowerEventArgs)fire(Event.Power, 2, 1);
                Assert.Equal((2, 1), (power.State, power.Cause));
                Assert.Equal(3, ((ConnectionEventArgs)fire(Event.Connection, 3, 0)).DeviceCount);
                Assert.Equal((AuthProcess)7, ((AuthEventArgs)fire(Event.AuthBegin, 7, 0)).Authentication);
                Assert.Equal((AuthProcess)8, ((AuthEventArgs)fire(Event.AuthWaitForInput, 8, 0)).Authentication);
                AuthEventArgs auth = (AuthEventArgs)fire(Event.AuthDone, 9, 22);
                Assert.Equal(((AuthProcess)9, ErrorCodes.EINVAL), (auth.Authentication, auth.Result));
                // The first parameter is the file id; ReadBegin reports ENOERR although 2 is
                // passed, while ReadDone maps the same 2 to ENOENT.
                FileEventArgs file = (FileEventArgs)fire(Event.ReadBegin, 11, 2);
                Assert.Equal((11, ErrorCodes.ENOERR), (file.File.Id, file.Result));
                file = (FileEventArgs)fire(Event.ReadDone, 12, 2);
                Assert.Equal((12, ErrorCodes.ENOENT), (file.File.Id, file.Result));
                file = (FileEventArgs)fire(Event.FileChecked, 13, 19);
                Assert.Equal((13, ErrorCodes.ENODEV), (file.File.Id, file.Result));
                Assert.Equal(4, ((UpdateEventArgs)fire(Event.DeviceUpdate, 4, 0)).Type);
                // Sixteen fires for sixteen subscriptions, one entry each, confirms no event was
                // dropped or doubled.
                Assert.Equal(16, got.Count);
            }
        }

        [Fact]
        public void TheHostFilterFollowsTheSubscribers()
        {
            using (DocumentReader reader = new DocumentReader())
            {
                int first = 0, second = 0;
                EventHandler<ConnectionEventArgs> one = (s, e) => first++, two = (s, e) => second++;
                reader.Connection += one;
                reader.Connection += two;
                // event_filter is a decimal bitmask with bit (int)Event.Connection set; two
                // handlers on one event still set only that bit.
                Assert.Equal((1 << (int)Event.Connection).ToString(), reader.GetProperty("event_filter"));
                Host.stub_fire((int)Event.Connection, 1, 0);
                Assert.Equal((1, 1), (first, second));
                // Removing one handler keeps the bit, so the remaining handler still receives the
                // event.
                reader.Connection -= one;
                Host.stub_fire((int)Event.Connection, 1, 0);
                Assert.Equal((1, 2), (first, second));
                reader.Connection -= two;
                Assert.Equal("0", reader.GetProperty("event_filter"));
                reader.Connection += one;
                // Clearing the filter directly, with a handler still attached, stops delivery:
                // neither counter moves.
                reader.SetProperty("event_filter", "0");
                Host.stub_fire((int)Event.Connection, 1, 0);
                Assert.Equal((1, 2), (first, second));
            }
        }
    }
}
