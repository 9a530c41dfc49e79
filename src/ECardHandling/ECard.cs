namespace Pr22.ECardHandling
{
    /*! An electronic card in a card reader
    */
    public class ECard
    {
    }
}
