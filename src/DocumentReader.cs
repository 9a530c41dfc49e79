using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Reflection;
using Pr22.ECardHandling;
using Pr22.Util;
using Pr22.Prins;
using Pr22.Exceptions;
using Pr22.Processing;
using Pr22.Events;

namespace Pr22
{
    /*! Main class for Document Reader access
     */
    public class DocumentReader : IDisposable
    {
        internal gxModule ApiHandle;
        private Device _Device;
        private DocScanner _Scanner;
        private List<ECardReader> _Readers;
        private Engine _Engine;
        private Delegate EventDelegate;
        private bool Disposed;
        /// <summary>
        /// Bit n is set while event id n has at least one handler. The value is pushed to the
        /// "event_filter" property.
        /// </summary>
        private int event_filter;

        /// <summary>
        /// This card is passed as the card argument of authentication and file events. It may be
        /// null.
        /// </summary>
        internal ECard CardforRfThread = null;

        /*! Initializes a Document Reader Interface. Uses default properties file. */
        public DocumentReader() { Init("default"); }

        /*! Initializes a Document Reader Interface from a properties file. */
        public DocumentReader(string proppath) { Init(proppath); }

        /*! Releases this Document Reader Interface. */
        public void Dispose()
        {
            // InvalidParameter from Close is swallowed so that the handle below is still closed.
            lock (this) if (!Disposed)
                {
                    try { Close(); }
                    catch (InvalidParameter) { }
                    // The handle closes after Close, because Close itself calls USEDEVICE through
                    // this handle.
                    ApiHandle.Close();
                    GC.SuppressFinalize(this);
                    Disposed = true;
                }
        }

        /*! Releases this Document Reader Interface in the absence of a Dispose call
         */
        ~DocumentReader()
        {
            // The exception is swallowed because an exception escaping a finalizer ends the
            // process.
            try { Close(); ApiHandle.Close(); }
            catch (Exception) { }
        }

        private void Init(string proppath)
        {
            // The properties are set before the event function is registered, so callbacks see the
            // filter from the start.
            ApiHandle = new gxModule("prapi", proppath);
            ApiHandle.SetProperty("sdk", "2.2");
            ApiHandle.SetIntProperty("event_filter", event_filter);
            ApiHandle.SetProperty("async_callback", "1");
            // SetEventFunction keeps the delegate in EventDelegate. A pointer from
            // GetFunctionPointerForDelegate does not keep its delegate alive, and the native side
            // would call a collected delegate.
            SetEventFunction(new ef(EventFunc));
            CardforRfThread = null;
            
        }

        /*! SDK call for listing all devices that can be used
         @return List of device strings. 
         A device string is an identifier for a Document Reader combined 
         with an interface type (USB, COM or USBx). 
         Use empty string as identifier to use the first found device.
         */
        public static List<string> GetDeviceList()
        {
            List<string> result = new List<string>();
            PR_PARM_PRAPI_GETDEVICELIST parm = new PR_PARM_PRAPI_GETDEVICELIST();
            parm.Devices = IntPtr.Zero;
            parm.DevicesCount = 0;
            parm.Calibrated = IntPtr.Zero;
            // A temporary module with default properties is used because the method is static. It
            // is closed even if the call throws.
            gxModule mod = new gxModule("prapi", "default");
            try
            {
                parm = (PR_PARM_PRAPI_GETDEVICELIST)mod.Call(Calls.GETDEVICELIST, parm);
            }
            finally
            {
                mod.Close();
            }
            // When no device is found, DevicesCount stays 0 and the result is empty.
            for (int i = 0; i < parm.DevicesCount; i++)
            {
                // Devices is an array of DevicesCount pointers, IntPtr.Size bytes apart. On a
                // 64-bit process the third pointer is at offset 16.
                IntPtr ptr = Marshal.ReadIntPtr(parm.Devices, i * IntPtr.Size);
                SysString ss = new SysString();
                ss.indata = ptr;
                String s = ss.ToString();
                // ss wraps a pointer owned by the list buffer. Its finalizer is suppressed so it
                // does not run on that pointer.
                GC.SuppressFinalize(ss);
                result.Add(s);
            }
            // The list buffer is reallocated to size 0 only after every string has been copied
            // into result.
            GX_PARM_GLOBALREALLOC p = new GX_PARM_GLOBALREALLOC();
            p.Buffer = parm.Devices;
            p.Size = 0;
            GX_CALL.CallDirect(Calls.GLOBALREALLOC, p);
            return result;
        }

        /*! Sets a device from list of devices returned by GetDeviceList
         */
        public DocumentReader UseDevice(int devno)
        {
            // The list is fetched again here, so devno refers to the device order at this moment.
            List<string> m = GetDeviceList();
            // A negative devno throws InvalidParameter. A devno past the end throws NoSuchDevice.
            if (devno < 0)
                throw new Exceptions.InvalidParameter("[api] (devno)");
            if (devno >= m.Count)
                throw new Exceptions.NoSuchDevice("[api] No device found");
            return UseDevice(m[devno]);
        }

        /*! Selects a device from device list for use in any other request 
         Warning - using a string returned by GetDeviceList may sometimes result in 
         incorrect device being selected. A device number is suggested instead.
         */
        public DocumentReader UseDevice(string devname)
        {
            PR_PARM_PRAPI_USEDEVICE parm = new PR_PARM_PRAPI_USEDEVICE();
            parm.Device = new SysString(devname);
            // The SysString is disposed once the call returns.
            using (parm.Device)
            {
                parm.Mode = Protocol.PR_USEDEVICE_USE;
                ApiHandle.Call(Calls.USEDEVICE, parm);
            }
            return this;
        }

        /*! Load a document from serialized binary data. 
        The object returned won’t have an association with the database where the document was 
        originally serialized from, and it has to be closed before exiting the application.
        */
        public Document LoadDocument(BinData document)
        {
            PR_PARM_PRAPI_LOADDOCUMENTFROMMEM parm = new PR_PARM_PRAPI_LOADDOCUMENTFROMMEM();
            // A null document throws here, before any memory is allocated. Empty data allocates 0
            // bytes.
            parm.BufLen = document.RawData.Length;
            parm.Buffer = Marshal.AllocHGlobal(parm.BufLen);
            try
            {
                Marshal.Copy(document.RawData, 0, parm.Buffer, parm.BufLen);
                parm = (PR_PARM_PRAPI_LOADDOCUMENTFROMMEM)ApiHandle.Call(Calls.PRAPI_LOADDOCUMENTFROMMEM_V, parm);
            }
            finally
            {           
                // The copied data is freed after the call either way. Only the returned Doc
                // variant is kept.
                Marshal.FreeHGlobal(parm.Buffer);
            }
            return new Document(ApiHandle, new Variant(parm.Doc));
        }

        /*! Returns a library version
         @param component 'A' for wrapper, 'S' for api
         */
        public string GetVersion(char component)
        {
            if (component == 'A')
                return FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;

            if (component == 'S')
                return ApiHandle.GetProperty("api_version");
            // Any component other than 'A' or 'S' gives an empty string.
            return string.Empty;
        }
        
        /*! Disconnects and clears the current device
         */
        public void Close()
        {
            // Child objects are released before the device itself is closed below. Each field is
            // nulled so the next access builds a new object.
            if (_Device != null)
                _Device.Dispose();
            _Device = null;
            if (_Scanner != null)
                _Scanner.Dispose();
            _Scanner = null;
            if (_Engine != null)
                _Engine.Dispose();
            _Engine = null;
            if (_Readers != null)
                foreach (ECardReader e in _Readers)
                    if (e != null)
                        try
                        {
                            // If one reader throws NoSuchDevice, the remaining readers are still
                            // closed.
                            e.Close();
                            e.Dispose();
                        }
                        catch (NoSuchDevice)
                        {
                            //reader have removed from device and handle is closed - do nothing
                        }
            _Readers = null;

            // The check skips the close call when the handle is no longer valid, as in the
            // finalizer path.
            if (ApiHandle.IsValid())
            {
                PR_PARM_PRAPI_USEDEVICE parm = new PR_PARM_PRAPI_USEDEVICE();
                parm.Device = new SysString();
                parm.Mode = Protocol.PR_USEDEVICE_CLOSE;
                ApiHandle.Call(Calls.USEDEVICE, parm);
            }
        }

        /*! Sets property to API
         */
        public void SetProperty(String property, String value)
        {
            ApiHandle.SetProperty(property, value);
        }

        /*! Gets property from API
         */
        public String GetProperty(String property)
        {
            return ApiHandle.GetProperty(property);
        }

        /*! Sets global certificates
         */
        public Certificates GlobalCertificateManager
        {
            get
            {
                return new Certificates(ApiHandle, Certificates.Scope.Global, String.Empty);
            }
        }

        /*! Sets the device certificates for dynamic verification
         */
        public Certificates CertificateManager
        {
            get
            {
                // Device.ToString() reads device information, so this needs a connected device.
                return new Certificates(ApiHandle, Certificates.Scope.DocumentReader, Device.ToString());
            }
        }

        /*! Interface to the currently used device
         Will throw a NoDevice exception if device is currently not connected.
         */
        public Device Device
        {
            get
            {
                if (_Device == null) 
                    _Device = new Device(ApiHandle);
                return _Device;
            }
        }
        
        /*! Interface to current document scanner. Will throw a NoScanner exception if device doesn’t support scanning.
         */
        public DocScanner Scanner
        {
            get
            {
                if (_Scanner == null) 
                    _Scanner = new DocScanner(ApiHandle);
                return _Scanner;
            }
        }

        /*! Array of electronic card readers that available for currently used device
         */
        public List<ECardReader> Readers
        {
            get
            {
                // The reader list is built once per device and dropped by Close.
                if (_Readers == null)
                {
                    List<ECardReader> readers = new List<ECardReader>();
                    PR_PARM_PRAPI_GETDEVICEINFO parm = new PR_PARM_PRAPI_GETDEVICEINFO();
                    parm.DevInfo._variant = IntPtr.Zero;
                    parm = (PR_PARM_PRAPI_GETDEVICEINFO)ApiHandle.Call(Calls.GETDEVICEINFO_V, parm);
                    Variant v = new Variant(parm.DevInfo)[0];
                    
                    // The int value of each child is its hardware type. Types other than the three
                    // below are skipped.
                    for (int i = 0; i < v.NChildren; i++)                        
                        switch ((HWType)v.GetChild(i).ToInt())
                            {
                                        case HWType.RFIDReader: {
                                            // RFID and contact readers take their name from the
                                            // ECARDREADER_NAME child. The magnetic reader gets a
                                            // fixed name.
                                            String name = v.GetChild(i).GetChild(Tags.ECARDREADER_NAME, 0).ToString();
                                            readers.Add(new ECardReader(ApiHandle, name, (HWType)v.GetChild(i).ToInt()));
                                        } ;break;
                                        case HWType.ContactReader: {
                                            String name = v.GetChild(i).GetChild(Tags.ECARDREADER_NAME, 0).ToString();
                                            readers.Add(new ECardReader(ApiHandle, name, (HWType)v.GetChild(i).ToInt()));
                                        } break;
                                        case HWType.MagneticReader: {
                                            readers.Add(new ECardReader(ApiHandle, "MS Reader", HWType.MagneticReader));
                                        } break;   
                            }
                    _Readers = readers;
                }
                // The back reference is set again on every access, including for a cached list.
                foreach (ECardReader e in _Readers) 
                    e.prapi = this;
                return _Readers;
            }
        }

        /*! Interface to current engine object. Will throw a NoDevice exception if device doesn’t have associated engine.
         */
        public Engine Engine
        {
            get
            {
                if (_Engine == null)
                    _Engine = new Engine(ApiHandle);
                return _Engine;
            }
        }

        void SetEventFunction(Delegate eventFunction)
        {
            EventDelegate = eventFunction;
            PR_PARM_PRAPI_SETEVENTFUNCTION parm = new PR_PARM_PRAPI_SETEVENTFUNCTION();
            parm.Param = IntPtr.Zero;
            // The pointer stays valid only while EventDelegate keeps the delegate reachable.
            parm.Func = Marshal.GetFunctionPointerForDelegate(eventFunction);
            ApiHandle.Call(Calls.PRAPI_SETEVENTFUNCTION, parm);
        }

        public void CancelProcess(int processId)
        {
            switch (processId)
            {
                case Apiclass.AsyncId.PR_PROCESS_SEARCH: ApiHandle.Call(Calls.PR_POWER_SEARCH_STOP, null); break;
                // Only the search process has a stop call. PR_PROCESS_PROCESS and unknown ids do
                // nothing.
                case Apiclass.AsyncId.PR_PROCESS_PROCESS: break;
            }
        }

        public void WaitProcess(int processId)
        {
            PR_PARM_PRAPI_SCAN_WAIT parm = new PR_PARM_PRAPI_SCAN_WAIT();
            parm.ReqId = processId;
            // The WAIT call is made for the given request id.
            ApiHandle.Call(Calls.WAIT, parm);
        }

        public int GetProcessState(int processId)
        {
            PR_PARM_PRAPI_GETSTATUS parm = new PR_PARM_PRAPI_GETSTATUS();
            parm.ProcessId = processId;
            parm = (PR_PARM_PRAPI_GETSTATUS)ApiHandle.Call(Calls.GETSTATUS, parm);
            return parm.Status;
        }

        private void AddEvent<TEventArgs>(ref EventHandler<TEventArgs> ev, int val, EventHandler<TEventArgs> actev) where TEventArgs : EventArgs
        {
            // The bit is set only for the first handler. For event id 3 this adds mask 8.
            if (ev == null)
            {
                event_filter |= (1 << val);
                // When the handle is not valid, the bit is kept in event_filter but not sent.
                if (ApiHandle.IsValid())
                    ApiHandle.SetIntProperty("event_filter", event_filter);
            }
            ev = (EventHandler<TEventArgs>)Delegate.Combine(ev, actev);
        }

        private void RemoveEvent<TEventArgs>(ref EventHandler<TEventArgs> ev, int val, EventHandler<TEventArgs> actev) where TEventArgs : EventArgs
        {
            ev = (EventHandler<TEventArgs>)Delegate.Remove(ev, actev);
            // The bit is cleared only when the last handler is gone. Removing a handler that was
            // never added leaves the handler list as it was.
            if (ev == null)
            {
                event_filter &= ~(1 << val);
                if (ApiHandle.IsValid())
                    ApiHandle.SetIntProperty("event_filter", event_filter);
            }
        }

        private EventHandler<PageEventArgs> evScanStarted;
        /*! Fires when hardware device have starts the scanning process
        Event argument – page number of frame that was scanned. 
        No guarantee that OnImageCaptured event for this page will be fired.
        Thread – proactor.
        */	
        public event EventHandler<PageEventArgs> ScanStarted
        {
            // The lock serializes handler changes with the shared event_filter update.
            add { lock (this) AddEvent(ref evScanStarted, (int)Event.ScanStarted, value); }
            remove { lock (this) RemoveEvent(ref evScanStarted, (int)Event.ScanStarted, value); }
        }
        
        private EventHandler<ImageEventArgs> evPageScanned;
        /*! This event handler gets notified when the page scan is done
        Event argument – result of activity.
        Thread – user code during wait_for_document().
        */	
        public event EventHandler<ImageEventArgs> PageScanned
        {
            add { lock (this) AddEvent(ref evPageScanned, (int)Event.PageScanned, value); }
            remove { lock (this) RemoveEvent(ref evPageScanned, (int)Event.PageScanned, value); }
        }

        private EventHandler<ImageEventArgs> evImageScanned;
        /*! Notifies that an image have scanned from the hardware
        Event argument – id of scanned image, light used for scan
        Thread – proactor.
        */
        public event EventHandler<ImageEventArgs> ImageScanned
        {
            add { lock (this) AddEvent(ref evImageScanned, (int)Event.ImageScanned, value); }
            remove { lock (this) RemoveEvent(ref evImageScanned, (int)Event.ImageScanned, value); }
        }

        private EventHandler<PageEventArgs> evDocFrameFound;
        /*! Fires when page frame has been recognised on the scanned image during scan session 
        Event argument – page number of frame that was scanned.
        Thread – proactor.
        */	
        public event EventHandler<PageEventArgs> DocFrameFound
        {
            add { lock (this) AddEvent(ref evDocFrameFound, (int)Event.DocFrameFound, value); }
            remove { lock (this) RemoveEvent(ref evDocFrameFound, (int)Event.DocFrameFound, value); }
        }

        private EventHandler<PreviewEventArgs> evPreviewCaptured;
        /*! Fires when preview image is obtained and ready
        Event argument – id of obtained image.
        Thread – proactor.
        */
        public event EventHandler<PreviewEventArgs> PreviewCaptured
        {
            add { lock (this) AddEvent(ref evPreviewCaptured, (int)Event.PreviewCaptured, value); }
            remove { lock (this) RemoveEvent(ref evPreviewCaptured, (int)Event.PreviewCaptured, value); }
        }

        private EventHandler<MotionEventArgs> evDocumentStateChanged;
        /*! Fires when a document on the scanner surface have changed its presence
        Event argument – state of document
        Thread – proactor.
        */	
        public event EventHandler<MotionEventArgs> DocumentStateChanged
        {
            // This event uses the MotionDetection bit, not a bit of its own name.
            add { lock (this) AddEvent(ref evDocumentStateChanged, (int)Event.MotionDetection, value); }
            remove { lock (this) RemoveEvent(ref evDocumentStateChanged, (int)Event.MotionDetection, value); }
        }

        private EventHandler<ButtonEventArgs> evKeyPressed;
        /*! Notifies when device buttons change state - pressed or released
         */
        public event EventHandler<ButtonEventArgs> KeyPressed
        {
            add { lock (this) AddEvent(ref evKeyPressed, (int)Event.Button, value); }
            remove { lock (this) RemoveEvent(ref evKeyPressed, (int)Event.Button, value); }
        }

        private EventHandler<PowerEventArgs> evPowerChanged;
        /*! Notifies when device changes its power state with involvement of Power key
         */
        public event EventHandler<PowerEventArgs> PowerChanged
        {
            add { lock (this) AddEvent(ref evPowerChanged, (int)Event.Power, value); }
            remove { lock (this) RemoveEvent(ref evPowerChanged, (int)Event.Power, value); }
        }

        private EventHandler<ConnectionEventArgs> evConnection;
        /*! Notifies when a supported Android device have attached or detached from the machine
        Event argument - new count of attached devices
        Thread - proactor
        */
        public event EventHandler<ConnectionEventArgs> Connection
        {
            add { lock (this) AddEvent(ref evConnection, (int)Event.Connection, value); }
            remove { lock (this) RemoveEvent(ref evConnection, (int)Event.Connection, value); }
        }
        private EventHandler<AuthEventArgs> evAuthBegin;

        /*! Authentication process begins
        Event argument - procees name
        Thread - proactor.
        */	
        public event EventHandler<AuthEventArgs> AuthBegin
        {
            add { lock (this) AddEvent(ref evAuthBegin, (int)Event.AuthBegin, value); }
            remove { lock (this) RemoveEvent(ref evAuthBegin, (int)Event.AuthBegin, value); }
        }

        private EventHandler<AuthEventArgs> evAuthWaitForInput;
        /*! Authentication requires manual input 
        Event argument - procees name
        Thread - proactor.
        */	
        public event EventHandler<AuthEventArgs> AuthWaitForInput
        {
            add { lock (this) AddEvent(ref evAuthWaitForInput, (int)Event.AuthWaitForInput, value); }
            remove { lock (this) RemoveEvent(ref evAuthWaitForInput, (int)Event.AuthWaitForInput, value); }
        }

        private EventHandler<AuthEventArgs> evAuthDone;

        /*! Authentication process ends
        Event argument - procees name, process result
        Thread - proactor.
        */	
        public event EventHandler<AuthEventArgs> AuthDone
        {
            add { lock (this) AddEvent(ref evAuthDone, (int)Event.AuthDone, value); }
            remove { lock (this) RemoveEvent(ref evAuthDone, (int)Event.AuthDone, value); }
        }

        private EventHandler<FileEventArgs> evReadBegin;
        /*! Read process begins
        Event argument - system file id
        Thread - user code during rf operation.
        */	
        public event EventHandler<FileEventArgs> ReadBegin
        {
            add { lock (this) AddEvent(ref evReadBegin, (int)Event.ReadBegin, value); }
            remove { lock (this) RemoveEvent(ref evReadBegin, (int)Event.ReadBegin, value); }
        }

        private EventHandler<FileEventArgs> evReadDone;
        /*! Read process have ended
        Event argument - system file id, read result
        Thread - user code during rf operation.
        */	
        public event EventHandler<FileEventArgs> ReadDone
        {
            add { lock (this) AddEvent(ref evReadDone, (int)Event.ReadDone, value); }
            remove { lock (this) RemoveEvent(ref evReadDone, (int)Event.ReadDone, value); }
        }

        private EventHandler<FileEventArgs> evFileChecked;
        /*! File hashing post proccess have ended
        Event argument - system file id, resulting code
        Thread - user code during rf operation.
        */
        public event EventHandler<FileEventArgs> FileChecked
        {
            add { lock (this) AddEvent(ref evFileChecked, (int)Event.FileChecked, value); }
            remove { lock (this) RemoveEvent(ref evFileChecked, (int)Event.FileChecked, value); }
        }

        private EventHandler<UpdateEventArgs> evDeviceUpdate;
        /*! Updates at a device
        Event argument - device type
        Thread - user code during rf operation.
        */	
        public event EventHandler<UpdateEventArgs> DeviceUpdate
        {
            add { lock (this) AddEvent(ref evDeviceUpdate, (int)Event.DeviceUpdate, value); }
            remove { lock (this) RemoveEvent(ref evDeviceUpdate, (int)Event.DeviceUpdate, value); }
        }

        delegate void ef(int eventid, int param1, int param2, IntPtr data);

        /// <summary>
        /// The native side calls this through the registered pointer. Event ids not listed here are
        /// ignored.
        /// </summary>
        private void EventFunc(int eventid, int param1, int param2, IntPtr data)
        {
            switch ((Event)eventid)
            {
                case Event.ImageScanned:
                    // The null check avoids building arguments when there is no handler. The ?.
                    // call reads the field once more.
                    if (evImageScanned != null)
                    {
                        ImageEventArgs e = new ImageEventArgs(param1, (Imaging.Light)param2);
                        evImageScanned?.Invoke(this, e);
                    }
                    break;
                case Event.PageScanned:
                    if (evPageScanned != null)
                    {
                        ImageEventArgs e = new ImageEventArgs(param1, (Exceptions.ErrorCodes)param2);
                        evPageScanned?.Invoke(this, e);
                    }
                    break;
                case Event.MotionDetection:
                    if (evDocumentStateChanged != null)
                    {
                        MotionEventArgs e = new MotionEventArgs((Util.PresenceState)param1);
                        evDocumentStateChanged?.Invoke(this, e);
                    }
                    break;
                case Event.ScanStarted:
                    if (evScanStarted != null)
                    {
                        PageEventArgs e = new PageEventArgs(param1);
                        evScanStarted?.Invoke(this, e);
                    }
                    break;
                case Event.DocFrameFound:
                    if (evDocFrameFound != null)
                    {
                        PageEventArgs e = new PageEventArgs(param1);
                        evDocFrameFound?.Invoke(this, e);
                    }
                    break;
                case Event.PreviewCaptured:
                    if (evPreviewCaptured != null)
                    {
                        // The preview event passes no data from param1, param2 or data.
                        PreviewEventArgs e = new PreviewEventArgs();
                        evPreviewCaptured?.Invoke(this, e);
                    }
                    break;
                case Event.Button:
                    if (evKeyPressed != null)
                    {
                        ButtonEventArgs e = new ButtonEventArgs(param1, param2);
                        evKeyPressed?.Invoke(this, e);
                    }
                        break;
                case Event.Power:
                    if (evPowerChanged != null)
                    {
                        PowerEventArgs e = new PowerEventArgs(param1, param2);
                        evPowerChanged?.Invoke(this, e);
                    }
                        break;
                case Event.Connection:
                    if (evConnection!=null)
                    {
                        ConnectionEventArgs e = new ConnectionEventArgs(param1);
                        evConnection?.Invoke(this, e);
                    }
                    break;
                case Event.AuthBegin:
                    if (evAuthBegin != null)
                    {
                        // CardforRfThread is whatever card is set at the moment the event arrives,
                        // and may be null.
                        AuthEventArgs e = new AuthEventArgs(
                         CardforRfThread, (AuthProcess)param1);
                        evAuthBegin?.Invoke(this, e);
                    }
                    break;
                case Event.AuthWaitForInput:
                    if (evAuthWaitForInput != null)
                    {
                        AuthEventArgs e = new AuthEventArgs(
                         CardforRfThread, (AuthProcess)param1);
                        evAuthWaitForInput?.Invoke(this, e);
                    }
                    break;
                case Event.AuthDone:
                    if (evAuthDone != null)
                    {
                        AuthEventArgs e = new AuthEventArgs(
                         CardforRfThread, (AuthProcess)param1, (Exceptions.ErrorCodes)param2);
                        evAuthDone?.Invoke(this, e);
                    }
                    break;
                case Event.ReadBegin:
                    if (evReadBegin != null)
                    {
                        // ReadBegin carries no result from the device, so ENOERR is always
                        // reported.
                        FileEventArgs e = new FileEventArgs(
                           CardforRfThread, new ECardHandling.File(param1), Exceptions.ErrorCodes.ENOERR);
                        evReadBegin?.Invoke(this, e);
                    }
                    break;
                case Event.ReadDone:
                    if (evReadDone != null)
                    {
                        FileEventArgs e = new FileEventArgs(
                           CardforRfThread, new ECardHandling.File(param1), (Exceptions.ErrorCodes)param2);
                        evReadDone?.Invoke(this, e);
                    }
                    break;
                case Event.FileChecked:
                    if (evFileChecked != null)
                    {
                        FileEventArgs e = new FileEventArgs(
                           CardforRfThread, new ECardHandling.File(param1), (Exceptions.ErrorCodes)param2);
                        evFileChecked?.Invoke(this, e);
                    }
                    break;
                case Event.DeviceUpdate:
                    if (evDeviceUpdate != null)
                    {
                        UpdateEventArgs e = new UpdateEventArgs(param1);
                        evDeviceUpdate?.Invoke(this, e);
                    }
                    break;
            }
        }
    }
}
