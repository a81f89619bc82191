namespace RT.UI.Controllers
{
    /// <summary>
    /// Web API controller for the items of a service call (route "api/{callid}/items"). A call's
    /// items are its materials, so it answers as MaterialsController does.
    /// </summary>
    public class ItemsController : MaterialsController
    {
        /// <summary>
        /// The route values that select this controller and its action.
        /// </summary>
        public const string Name = "Items";
        public const string Action = "DefaultAction";
    }
}
