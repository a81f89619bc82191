/*
 * An ApplicationException that carries only the message it was given.
 */
using System;

namespace prirorel.RemoteTechObj
{
    public class SynchNotFoundExeption : ApplicationException
    {
        public SynchNotFoundExeption(string sMessage)
            : base(sMessage)
        {
        }
    }
}
