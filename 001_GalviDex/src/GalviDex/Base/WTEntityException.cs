/*
 * An Exception that carries only a message and adds nothing else.
 */
using System;

namespace GalviDex.Base
{
    public class WTEntityException : Exception
    {
        public WTEntityException(string message) : base(message)
        {
        }
    }
}
