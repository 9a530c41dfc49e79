namespace Pr22.ECardHandling
{
    /*! A file of an electronic card
    */
    public class File
    {
        /*! System file id
        */
        public int Id;

        public File(int id)
        {
            Id = id;
        }
    }
}
