namespace prirorel.RemoteTechObj
{
    /// <summary>
    /// Base class for all change order details.
    /// </summary>
    public abstract class ChangeOrderBaseDetail
    {
        /// <summary>
        /// Protected, so only derived detail classes can be created.
        /// </summary>
        protected ChangeOrderBaseDetail() { }
    }
}
