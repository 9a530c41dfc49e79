namespace Pr22.Apiclass
{
    /*! Ids of the device's asynchronous processes
    */
    public static class AsyncId
    {
        public const int PR_PROCESS_SEARCH = 1;
        public const int PR_PROCESS_PROCESS = 2;
    }
}
