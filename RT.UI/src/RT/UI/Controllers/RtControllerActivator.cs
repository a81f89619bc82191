using System;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Dispatcher;

namespace RT.UI.Controllers
{
    /// <summary>
    /// Web API's controller activator wraps an exception thrown by a controller's constructor in
    /// its own; the HttpResponseException of RtApiController's constructor is answered as it is.
    /// </summary>
    public class RtControllerActivator : IHttpControllerActivator
    {
        private readonly IHttpControllerActivator _activator = new DefaultHttpControllerActivator();

        public IHttpController Create(HttpRequestMessage request, HttpControllerDescriptor controllerDescriptor, Type controllerType)
        {
            try
            {
                return _activator.Create(request, controllerDescriptor, controllerType);
            }
            catch (InvalidOperationException ex) when (ex.InnerException is HttpResponseException)
            {
                throw ex.InnerException;
            }
        }
    }
}
