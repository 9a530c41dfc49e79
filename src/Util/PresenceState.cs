namespace Pr22.Util
{
    /*! Document presence state on the scanner surface, as the device reports it
    */
    public enum PresenceState
    {
    }
}
