using prirorel.RemoteTechObj;
using prirorel.ServerBLObjects;
using System;
using System.Net;
using System.Net.Http;
using System.Web.Http;

namespace RT.UI.Controllers
{
    /// <summary>
    /// Web API controller for the items (materials) of a service call, read-only. It answers
    /// the same list as MaterialsController, taken from SBL_Call.LoadMaterials, and checks
    /// SBL_Call.CallIsEligible first.
    /// </summary>
    public class ItemsController : RtApiController
    {
        /// <summary>
        /// The route values that select this controller and its action.
        /// </summary>
        public const string Name = "Items";
        public const string Action = "DefaultAction";

        //
        // GET: /api/callid/items

        [ActionName(Action)]
        public Material[] Get(int callid)
        {
            try
            {
                //Verify access
                if (SBL_Call.CallIsEligible(callid))
                {
                    var sbl = new SBL_Call();
                    var call = new Call();

                    // A negative callid reads the historical call, the same as for materials.
                    if (callid > 0)
                    {
                        call.CallID = callid;
                        sbl.LoadMaterials(ref call);
                    }
                    else
                    {
                        sbl.LoadHistoricalCallDetails(Math.Abs(callid), out call);
                    }

                    return call.MaterialsUsed;
                }

                // Ineligible calls answer 404, the same as a call that does not exist.
                throw new HttpResponseException(new HttpResponseMessage(HttpStatusCode.NotFound));
            }
            catch (HttpResponseException)
            {
                throw;
            }
            catch (Exception)
            {
                throw new HttpResponseException(new HttpResponseMessage(HttpStatusCode.InternalServerError));
            }
        }
    }
}
