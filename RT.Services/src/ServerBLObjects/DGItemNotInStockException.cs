using System;

namespace prirorel.ServerBLObjects
{
    /// <summary>
    /// DG items should either be special orders, or be in stock.
    /// If they are not in stock this exception will be thrown.
    /// </summary>
    public class DGItemNotInStockException : ApplicationException
    {
        public DGItemNotInStockException(string sMessage) : base(sMessage)
        {
        }
    }

    /// <summary>
    /// Raised when the RT Feature Right is not found in the access rights.
    /// </summary>
    public class RTInsufficientRightsException : ApplicationException
    {
        /// <summary>
        /// Protected setters let only this class and subclasses fill the details that catchers
        /// read.
        /// </summary>
        public Globals.Constants.RTFeatures RtFeature { get; protected set; }
        public string Right { get; protected set; }
        public string ExpectedValue { get; protected set; }
        public string ActualValue { get; protected set; }

        /// <summary>
        /// The message goes to the base unchanged, so Message shows none of these details unless
        /// the caller writes them into it.
        /// </summary>
        public RTInsufficientRightsException(
            Globals.Constants.RTFeatures rtFeature,
            string right,
            string expected,
            string actual,
            string sMessage) : base(sMessage)
        {
            RtFeature = rtFeature;
            Right = right;
            ExpectedValue = expected;
            ActualValue = actual;
        }
    }

    /// <summary>
    /// Thrown when an attempt is made to update Rentals row,
    /// for equipment that is already serialized
    /// </summary>
    public class DGItemIsSerializedException : ApplicationException
    {
        public DGItemIsSerializedException(string sMessage) : base(sMessage)
        {
        }
    }

    public class ItemNotFoundException : ApplicationException
    {

        public ItemNotFoundException(string sMessage) : base(sMessage)
        {
        }

        /// <summary>
        /// Keeps the underlying failure as InnerException.
        /// </summary>
        public ItemNotFoundException(string sMessage, Exception ex) : base(sMessage, ex)
        {
        }

    }

    /// <summary>
    /// Though named a warning, it derives from ApplicationException, so any handler catching
    /// ApplicationException also catches it.
    /// </summary>
    public class RTItemQuantityWarning : ApplicationException
    {
        public RTItemQuantityWarning(string sMessage) : base(sMessage)
        {
        }
    }
}
