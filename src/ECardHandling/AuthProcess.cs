namespace Pr22.ECardHandling
{
    /*! Authentication processes of an electronic card, as the device reports them
    */
    public enum AuthProcess
    {
    }
}
