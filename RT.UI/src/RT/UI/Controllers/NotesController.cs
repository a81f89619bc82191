/*
 * Answers GET and POST requests for a call's notes under the same DefaultAction name as
 * MaterialsController. Each of the three actions ignores its arguments and throws an
 * HttpResponseException with status 500 and no body.
 */
using System.Net;
using System.Net.Http;
using System.Web.Http;

namespace RT.UI.Controllers
{
    public class NotesController : RtApiController
    {
        //
        // GET: /api/calldetails/callid/notes

        [ActionName("DefaultAction")]
        public object[] Get(int callid)
        {
            throw new HttpResponseException(new HttpResponseMessage(HttpStatusCode.InternalServerError));
        }

        //
        // GET: /api/calldetails/callid/notes/noteid

        [ActionName("DefaultAction")]
        public object Get(int callid, int id)
        {
            throw new HttpResponseException(new HttpResponseMessage(HttpStatusCode.InternalServerError));
        }

        //
        // POST: /api/calldetails/callid/notes/noteid

        [ActionName("DefaultAction")]
        public void Post(int callid, int id, object toSave)
        {
            throw new HttpResponseException(new HttpResponseMessage(HttpStatusCode.InternalServerError));
        }
	}
}
