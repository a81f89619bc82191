/*
 * Exposes one GET action that returns, wrapped as an object with a value property, what
 * SBL_Call.GetPrevOdo yields for the signed-in agent and an optional start and end date.
 */
using System;
using System.Web.Http;
using Globals;
using System.Net.Http;
using System.Net;
using prirorel.ServerBLObjects;

namespace RT.UI.Controllers {
    public class RpcController : RtApiController {
        /// <summary>
        /// The route value that selects this controller.
        /// </summary>
        public const string Name = "Rpc";

        [HttpGet]
        public object GetPrevOdo(DateTime? start = null, DateTime? end = null)
        {
            var sblCall = new SBL_Call();

            try
            {
                // The agent comes from Globals.Environment rather than from a request parameter;
                // any failure becomes a 500 response carrying the exception message.
                return new { value = sblCall.GetPrevOdo(Globals.Environment.AgentID, start, end) };
            }
            catch (Exception e)
            {
                throw new HttpResponseException(new HttpResponseMessage(HttpStatusCode.InternalServerError) { Content = new StringContent(e.Message) });
            }
        }
    }
}
