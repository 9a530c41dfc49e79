/*
 * Wraps one opened reader device behind an API module handle. The Information object is fetched
 * with a device-info call on first access to Info and cached, and Device.Dispose releases it.
 * StatusLeds reads the status-LED entries of that information and builds one StatusLed per entry,
 * each with a one-bit LED mask. Suspend and WakeUp send power calls. Turn and Blink send LED calls
 * through the same handle.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Pr22.Prins;
using Pr22.Exceptions;
using Pr22.Util;

namespace Pr22
{
    /*! Device information notation
    */
    public class Device : IDisposable
    {
        /*! Device information object
        */
        public class Information : IDisposable
        {
            private Variant Info;
            private bool Disposed;

            /*! Device information notation
               depends on a device type, see DR4000 manual
            */
            public string DeviceName;

            /*! Information object constructor
            */
            internal Information(gxModule handle)
            {
                PR_PARM_PRAPI_GETDEVICEINFO parm = new PR_PARM_PRAPI_GETDEVICEINFO();
                parm.DevInfo._variant = IntPtr.Zero;
                // The native call fills DevInfo and returns the parameter struct boxed, so the
                // result must be read from the returned copy, not from the local that was passed
                // in.
                parm = (PR_PARM_PRAPI_GETDEVICEINFO)handle.Call(Calls.GETDEVICEINFO_V, parm);
                Variant v = new Variant(parm.DevInfo);
                DeviceName = v[0].ToString();
                // Only this sub-item, selected by path, is kept; DeviceName is taken from the
                // first child of the full variant.
                Info = v.GetItemByPath("L/V=" + 0);
            }
            
            /*! Releases device information object
            */
            public void Dispose()
            {
                // Locking on the instance with the Disposed flag makes repeated or concurrent
                // Dispose calls run Leave at most once.
                lock (this)
                {
                    if (!Disposed)
                    {
                        Disposed = true;
                        // Suppressing finalization here keeps the finalizer from calling Leave a
                        // second time after an explicit Dispose.
                        GC.SuppressFinalize(this);
                        Info.Leave();
                        
                    }
                }
            }

            /*! Releases device information object
            */
            ~Information()
            {
                // Exceptions are swallowed because an exception escaping a finalizer terminates
                // the process.
                try
                {
                    Info.Leave(); 
                }
                catch (Exception) { }
            }

            /*! Dummy call for future compatibility
            */
            public Variant ToVariant() { return Info; }

            
        }

        internal gxModule ApiHandle;
        /// <summary>
        /// Null until Info is first read; holds the cached Information that Dispose and the
        /// finalizer release.
        /// </summary>
        private Information _Info;
        private bool Disposed;
    
        internal Device(gxModule handle)
        {
            ApiHandle = handle;
            _Info = null;
        }

        /*! Releases device object
        */
        public void Dispose()
        {
            lock (this)
            {
                if (!Disposed)
                {
                    // Device owns the Information it created lazily, so disposing the device also
                    // releases the held variant.
                    if (_Info != null) _Info.Dispose();
                    GC.SuppressFinalize(this);
                    Disposed = true;
                }
            }
        }

        /*! Releases device object
        */
        ~Device()
        {
            try { if (_Info != null) _Info.Dispose(); }
            catch (Exception) { }
        }

        /*! Returns device name
        */
        public override string ToString()
        {
            // Reading Info may trigger the native device-info call, so ToString can fail when no
            // device is in use.
            return Info.DeviceName;
        }

        /*! Gives device information object
        */
        public Information Info
        {
            get
            {
                // Only the first access queries the device; later reads return the same object.
                if (_Info == null)
                    _Info = new Information(ApiHandle);
                return _Info;
            }
        }

        /*! Orders a suspending action
        */
        public void Suspend()
        {
            ApiHandle.Call(Calls.PR_POWER_SUSPEND, null);
        }

        /*! Orders a demand for wake up
        */
        public void WakeUp()
        {
            ApiHandle.Call(Calls.PR_POWER_WAKEUP, null);
        }

        /*! Status LEDs control object
        */
        public class StatusLed : IDisposable
        {
            /*! Color/sign enumerations
            */
            public enum Color
            {
                /// <summary>
                /// Values are passed to the native LED calls as plain ints. OG and ORG mark LEDs
                /// that accept more than one color, and System and Buzzer mark entries that Turn
                /// refuses.
                /// </summary>
                Off = 0,
                OG = 2,
                ORG = 3,
                System = 16,
                Green = 129,
                Red = 130,
                Orange = 131,
                Blue = 132,
                Auto = 172,
                On = 255,
                Buzzer = 192
            }

            private readonly gxModule ApiHandle;
            private readonly Color _color;
            private readonly int index;

            /// <summary>
            /// index is a bit mask (1 &lt;&lt; position), not a position, and is sent unchanged as
            /// the LED mask.
            /// </summary>
            internal StatusLed(gxModule handle, Color color, int index)
            {
                ApiHandle = handle;
                _color = color;
                this.index = index;
            }

            /// <summary>
            /// StatusLed holds no native resource; Dispose only records the flag and stops the
            /// empty finalizer from running.
            /// </summary>
            private bool Disposed;
            /*! Releases status LED control object
            */
            public void Dispose()
            {
                lock (this)
                {
                    if (!Disposed)
                    {
                        GC.SuppressFinalize(this);
                        Disposed = true;
                    }
                }
            }
            /*! Releases status LED control object
            */
            ~StatusLed()
            {
                
            }

            /*! Status LED color/sign type
            */
            public Color Light
            {
                get
                {
                    return _color;
                }
            }

            /*! Turns on status LED
            */
            public void Turn(Color color)
            {
                
                // On and Off pass for any LED except System and Buzzer. Other colors are checked
                // against the LED kind: an ORG LED accepts Red but rejects Blue with
                // InvalidParameter. A single-color Green LED accepts only Green, On or Off.
                if (_color == Color.System) 
                    throw new ProgramFault("This led is controlled by the system!");
                if (_color == Color.Buzzer)
                    throw new InvalidFunction("Buzzer state cannot set!");
                if ((color != Color.On) && (color != Color.Off)) 
                {
                    switch (_color)
                    {
                        case Color.OG:
                            {
                                if ((color != Color.Orange) && (color != Color.Green))
                                    throw new InvalidParameter("Invalid color!");
                                break;
                            }
                        case Color.ORG:
                            {
                                if ((color != Color.Orange) && (color != Color.Red) && (color != Color.Green))
                                    throw new InvalidParameter("Invalid color!");                                
                                break;
                            }
                        default:
                            {
                                if (color != _color)
                                    throw new InvalidParameter("Invalid color!");

                                break;
                            }
                    }
                }
                PR_PARM_PRAPI_SET_STATUS_LED parm = new PR_PARM_PRAPI_SET_STATUS_LED();
                parm.Color = (int)color;
                parm.LedMask = index;
                ApiHandle.Call(Calls.PRAPI_SET_STATUS_LED, parm);
            }

            /*! Blinks a status LED in specified sign manner
            */
            public void Blink(Color color, int[] sample, int iteration)
            {
                PR_PARM_PRAPI_BLINK_STATUS parm = new PR_PARM_PRAPI_BLINK_STATUS();
                parm.Type = (int)color;
                parm.Mask = index;
                parm.Coding = Protocol.PR_LED_GRAPH_SIGN;
                parm.Iteration = iteration;
                parm.DataLength = sample.Length;
                // Four bytes per int sample; the unmanaged buffer is freed in finally even when
                // the native call throws.
                parm.Data = Marshal.AllocHGlobal(4 * parm.DataLength);
                try
                {
                    Marshal.Copy(sample, 0, parm.Data, parm.DataLength);
                    ApiHandle.Call(Calls.PR_LIGHTSOURCE_BLINK_LED, parm);
                }
                finally
                {
                    Marshal.FreeHGlobal(parm.Data);
                }
            }
        }

        /*! Returns the device status LEDs control list
        */
        public List<StatusLed> StatusLeds
        {
            get
            {
                List<StatusLed> result = new List<StatusLed>();
                try
                {
                    // Entry i of the status-LED array becomes an LED with mask 1 << i, so the
                    // third entry gets mask 4.
                    int[] status = Info.ToVariant().member(Tags.HWC_STATUSLED).ToIntArray();
                    for (int i = 0; i < status.Length; i++)
                        result.Add(new StatusLed(ApiHandle, (StatusLed.Color)status[i], 1 << i));
                }
                catch (General) { }
                return result;
            }
        }
    }
}
