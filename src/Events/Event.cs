namespace Pr22.Events
{
    /*! Device events; the value is the event's bit in the "event_filter" property
    */
    public enum Event
    {
        ScanStarted,
        ImageScanned,
        PageScanned,
        DocFrameFound,
        PreviewCaptured,
        MotionDetection,
        Button,
        Power,
        Connection,
        AuthBegin,
        AuthWaitForInput,
        AuthDone,
        ReadBegin,
        ReadDone,
        FileChecked,
        DeviceUpdate
    }
}
