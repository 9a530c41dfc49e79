namespace Pr22.ECardHandling
{
    /*! Types of the card readers of a device
    */
    public enum HWType
    {
        RFIDReader = 1,
        ContactReader = 2,
        MagneticReader = 3
    }
}
