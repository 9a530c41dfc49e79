namespace Pr22.Imaging
{
    /*! Illumination of a scanned image, as the device reports it
    */
    public enum Light
    {
    }
}
