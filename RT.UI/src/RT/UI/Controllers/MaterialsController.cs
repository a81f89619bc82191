/*
 * Serves a call's materials list over the web API: the whole list, one entry, and adding, updating
 * and removing entries. Every action first asks SBL_Call.CallIsEligible whether the call may be
 * used and answers 404 when it may not. Each action then works through a new SBL_Call instance.
 * Every write ends by calling one of the Get actions, so the client receives the materials as
 * reloaded after the change. Stock and application exceptions become 409 responses, and other
 * failures in the read and add paths become 500.
 */
using prirorel.RemoteTechObj;
using prirorel.ServerBLObjects;
using Globals;
using System;
using System.Net;
using System.Net.Http;
using System.Web.Http;

namespace RT.UI.Controllers
{
    /// <summary>
    /// The add path reports missing rights through ThrowInsufficientRightsException, which comes
    /// from RtApiController.
    /// </summary>
    public class MaterialsController : RtApiController
    {
        //
        // GET: /api/calldetails/callid/materials

        [ActionName("DefaultAction")]
        public Material[] Get(int callid)
        {
            // Only HttpResponseException passes through unchanged, so the 404 below reaches the
            // client while any other failure becomes a bare 500.
            try
            {
                //Verify access
                if (SBL_Call.CallIsEligible(callid))
                {
                    var sbl = new SBL_Call();
                    var call = new Call();

                    // Non-positive ids select historical calls: a callid of -42 loads historical
                    // call 42 through LoadHistoricalCallDetails, and 0 also takes that branch,
                    // while 42 loads the live call's materials.
                    if (callid > 0)
                    {
                        call.CallID = callid;
                        sbl.LoadMaterials(ref call);
                    }
                    else
                    {
                        // The out parameter replaces the Call created above.
                        sbl.LoadHistoricalCallDetails(Math.Abs(callid), out call);
                    }

                    return call.MaterialsUsed;
                }

                throw new HttpResponseException(new HttpResponseMessage(HttpStatusCode.NotFound));
            }
            catch (HttpResponseException ex)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new HttpResponseException(new HttpResponseMessage(HttpStatusCode.InternalServerError));
            }
        }

        //
        // GET: /api/calldetails/callid/materials/materialid
        [ActionName("DefaultAction")]
        public Material Get(int callid, int id)
        {
            try
            {
                if (SBL_Call.CallIsEligible(callid))
                {
                    // Get(callid) repeats the eligibility check and may throw its own 404 or 500,
                    // which the catch below passes on; a null MaterialsUsed makes the loop throw,
                    // which ends as 500.
                    var mats = Get(callid);

                    foreach (Material m in mats)
                    {
                        // The first entry whose CallMaterialBinID equals id is returned; when none
                        // match, execution reaches the 404 below.
                        if (m.CallMaterialBinID == id)
                            return m;
                    }
                }
                throw new HttpResponseException(new HttpResponseMessage(HttpStatusCode.NotFound));
            }
            catch (HttpResponseException ex)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new HttpResponseException(new HttpResponseMessage(HttpStatusCode.InternalServerError));
            }
        }

        //
        // POST: /api/calldetails/callid/materials

        [ActionName("DefaultAction")]
        public Material[] Post(int callid, Material material)
        {
            try
            {
                // The inner catches turn business exceptions into 409 responses, and the outer
                // ones keep any HttpResponseException intact while turning everything else into
                // 500 with the exception message.
                try
                {
                    if (SBL_Call.CallIsEligible(callid))
                    {
                        SBL_Call c = new SBL_Call();
                        Call callHeader = new Call();

                        // The header supplies the call's currency and exchange rate, which replace
                        // whatever currency the client sent on the price and amount.
                        c.LoadCallHeader(callid, out callHeader);

                        material.Price.CurrencyID = callHeader.CurrencyID;
                        material.Amount.CurrencyID = callHeader.CurrencyID;
                        // SetHomeAmount gets the entered amount together with the call's exchange
                        // rate, for both Price and Amount.
                        material.Price.SetHomeAmount(material.Price.Amount, callHeader.ExchangeRate);
                        material.Amount.SetHomeAmount(material.Amount.Amount, callHeader.ExchangeRate);

                        c.AddItem(callid, material);
                    }
                    else
                    {
                        throw new HttpResponseException(
                            new HttpResponseMessage(HttpStatusCode.NotFound)
                            {
                                ReasonPhrase = "ITEM_NOT_FOUND",
                                Content = new StringContent("CallId not found!")
                            });
                    }
                }
                catch (RTInsufficientRightsException e)
                {
                    // The rights failure is reported through the base class, with the feature, the
                    // right, the expected and actual values and the message copied from the
                    // exception.
                    ThrowInsufficientRightsException(new NeededRight[]
                    {
                        new NeededRight
                        {
                            RtFeature = e.RtFeature,
                            Right = e.Right,
                            ExpectedValue = e.ExpectedValue,
                            ActualValue = e.ActualValue,
                            ErrorDescription = e.Message
                        }
                    });
                }
                catch (DGItemNotInStockException ex)
                {
                    // An out-of-stock item answers 409 with reason ITEM_NOT_FOUND and the
                    // exception message as the body.
                    throw new HttpResponseException(
                        new HttpResponseMessage(HttpStatusCode.Conflict)
                        {
                            ReasonPhrase = "ITEM_NOT_FOUND",
                            Content = new StringContent(ex.Message)
                        });
                }
                catch (RTItemQuantityWarning)
                {
                }
                catch (System.ApplicationException e)
                {
                    // This catch follows the more specific catches, so those are matched first.
                    throw new HttpResponseException(
                        new HttpResponseMessage(HttpStatusCode.Conflict)
                        {
                            ReasonPhrase = "APPLICATION_ERROR",
                            Content = new StringContent(e.Message)
                        });
                }

                // Reached on success and also after a caught RTItemQuantityWarning, which sends no
                // response of its own; the reloaded list is returned.
                return Get(callid);
            }
            catch (HttpResponseException ex)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new HttpResponseException(
                    new HttpResponseMessage(HttpStatusCode.InternalServerError) { Content = new StringContent(ex.Message) });
            }
        }

        //
        // POST: /api/calldetails/callid/materials/materialid

        [ActionName("DefaultAction")]
        public Material Post(int callid, int id, Material material)
        {
            // This action has no catch-all: any exception other than an ApplicationException or
            // the quantity warning reaches Web API unchanged, including the 404 below.
            try
            {
                if (SBL_Call.CallIsEligible(callid))
                {
                    SBL_Call c = new SBL_Call();

                    // UpdateItem receives only callid and the material; id is used afterwards only
                    // to select which entry is returned.
                    c.UpdateItem(callid, material);
                }
                else
                {
                    throw new HttpResponseException(
                        new HttpResponseMessage(HttpStatusCode.NotFound)
                        {
                            ReasonPhrase = "ITEM_NOT_FOUND",
                            Content = new StringContent("CallId not found")
                        });
                }
            }
            catch (RTItemQuantityWarning)
            {
            }
            catch (System.ApplicationException e)
            {
                throw new HttpResponseException(
                    new HttpResponseMessage(HttpStatusCode.Conflict)
                    {
                        ReasonPhrase = "APPLICATION_ERROR",
                        Content = new StringContent(e.Message)
                    });
            }

            // A caught quantity warning also leads here; if no entry carries id as its bin id
            // after the update, this answers 404.
            return Get(callid, id);
        }

        #region Remove

        /// <summary>
        /// Removal is a separate POST action that does not carry the DefaultAction name used by the
        /// other actions.
        /// </summary>
        [HttpPost]
        public Material[] RemoveItem(int callid, Material material)
        {
            // As in the update path, only stock and application errors are turned into responses;
            // other exceptions propagate unchanged.
            try
            {
                if (SBL_Call.CallIsEligible(callid))
                {
                    SBL_Call c = new SBL_Call();

                    Call call = new Call();
                    call.CallID = callid;

                    // The bin id and the linked purchase and transfer order flags are all taken
                    // from the material the client sent.
                    c.RemoveItem(
                        callid, material.CallMaterialBinID,
                        material.LinkedPurchaseOrderExists, material.LinkedTransferOrderExists);
                }
                else
                {
                    throw new HttpResponseException(
                        new HttpResponseMessage(HttpStatusCode.NotFound)
                        {
                            ReasonPhrase = "ITEM_NOT_FOUND",
                            Content = new StringContent("CallId not found!")
                        });
                }
            }
            catch (DGItemNotInStockException ex)
            {
                throw new HttpResponseException(
                    new HttpResponseMessage(HttpStatusCode.Conflict)
                    {
                        ReasonPhrase = "ITEM_NOT_FOUND",
                        Content = new StringContent(ex.Message)
                    });
            }
            catch (System.ApplicationException e)
            {
                throw new HttpResponseException(
                    new HttpResponseMessage(HttpStatusCode.Conflict)
                    {
                        ReasonPhrase = "APPLICATION_ERROR",
                        Content = new StringContent(e.Message)
                    });
            }

            // The list is reloaded after the removal and returned to the client.
            return Get(callid);
        }

        #endregion
    }
}
