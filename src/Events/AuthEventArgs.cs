using System;
using Pr22.ECardHandling;
using Pr22.Exceptions;

namespace Pr22.Events
{
    /*! Authentication event handling class
    */
    public class AuthEventArgs : EventArgs
    {
        /*! Card being authenticated
        */
        public ECard Card;

        /*! Authentication process
        */
        public AuthProcess Authentication;

        /*! Result of the process
        */
        public ErrorCodes Result;

        /*! Authentication begin or input event object
        */
        public AuthEventArgs(ECard card, AuthProcess authentication)
        {
            Card = card;
            Authentication = authentication;
        }

        /*! Authentication done event object
        */
        public AuthEventArgs(ECard card, AuthProcess authentication, ErrorCodes result)
        {
            Card = card;
            Authentication = authentication;
            Result = result;
        }
    }
}
