/*
 * An ApplicationException subtype whose only constructor passes the message straight to its base.
 */
using System;
using Globals;

namespace prirorel.ServerBLObjects
{
    public class RTServiceCallWarning : System.ApplicationException
    {
        public RTServiceCallWarning(string sMessage) : base(sMessage)
        {

        }
    }
}
