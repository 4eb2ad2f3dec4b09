/*
 * An exception that carries a message and the exception that caused it.
 */
using System;

namespace GalviDex.Base
{
    public class WTDataBoundException : Exception
    {
        public WTDataBoundException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
