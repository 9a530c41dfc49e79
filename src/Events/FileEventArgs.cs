using System;
using Pr22.ECardHandling;
using Pr22.Exceptions;

namespace Pr22.Events
{
    /*! Card file event handling class
    */
    public class FileEventArgs : EventArgs
    {
        /*! Card being read
        */
        public ECard Card;

        /*! File of the card
        */
        public File File;

        /*! Result of the operation
        */
        public ErrorCodes Result;

        /*! Card file event handling class
        */
        public FileEventArgs(ECard card, File file, ErrorCodes result)
        {
            Card = card;
            File = file;
            Result = result;
        }
    }
}
