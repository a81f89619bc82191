/*
 * The list, single-item and save actions share the DefaultAction name and differ only in
 * parameters; each one throws an HttpResponseException with status 500 and an empty body, whatever
 * call id, item id or data it receives.
 */
using System.Net;
using System.Net.Http;
using System.Web.Http;

namespace RT.UI.Controllers
{
    public class ExchangesController : RtApiController
    {
        [ActionName("DefaultAction")]
        public object[] Get(int callid)
        {
            throw new HttpResponseException(new HttpResponseMessage(HttpStatusCode.InternalServerError));
        }

        [ActionName("DefaultAction")]
        public object Get(int callid, int id)
        {
            throw new HttpResponseException(new HttpResponseMessage(HttpStatusCode.InternalServerError));
        }

        [ActionName("DefaultAction")]
        public void Post(int callid, int id, object toSave)
        {
            throw new HttpResponseException(new HttpResponseMessage(HttpStatusCode.InternalServerError));
        }

    }
}
