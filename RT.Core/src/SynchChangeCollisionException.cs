/*
 * An ApplicationException subclass that only passes its message to the base.
 */
using System;

namespace prirorel.RemoteTechObj
{
    public class SynchChangeCollisionException : ApplicationException
    {
        public SynchChangeCollisionException(string sMessage)
            : base(sMessage)
        {
        }
    }
}
