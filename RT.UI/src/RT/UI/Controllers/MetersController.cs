/*
 * Serves a service call's meter readings over Web API: two reads return all readings or one by
 * MeterID, and two writes update a batch or a single reading. Each write loads the stored
 * readings, copies a few client fields onto them, saves the whole set with UpdateMeters, and then
 * answers through the matching Get, so the reply is what the server reloads. An ineligible call
 * gives 404, an ApplicationException on a write gives 409 with its message, and other failures
 * give a bare 500. An HttpResponseException already thrown passes through unchanged.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using prirorel.RemoteTechObj;
using prirorel.ServerBLObjects;
using Globals;

namespace RT.UI.Controllers
{
    /// <summary>
    /// Web API controller for meter readings on a service call.
    /// </summary>
    public class MetersController : RtApiController
    {
        //
        // GET: /api/calldetails/callid/meters

        [ActionName("DefaultAction")]
        public CallMeter[] Get(int callid)
        {
            try
            {
                // These objects are built before the eligibility check, so for an ineligible call
                // they go unused and the 404 is thrown instead.
                SBL_Call sbl = new SBL_Call();
                var call = new Call();

                // The check receives callid as sent, so a negative historical id is checked in its
                // signed form.
                if (SBL_Call.CallIsEligible(callid))
                {
                    // A negative callid reads the historical call, the same as for materials.
                    if (callid > 0)
                    {
                        call.CallID = callid;
                        // LoadMeters fills MeterReadings on the call passed by ref, while the
                        // historical branch replaces the whole call through its out parameter.
                        sbl.LoadMeters(ref call);
                    }
                    else
                        sbl.LoadHistoricalCallDetails(Math.Abs(callid), out call);
                }
                else
                    throw new HttpResponseException(
                        new HttpResponseMessage(HttpStatusCode.NotFound)
                        {
                            ReasonPhrase = "ITEM_NOT_FOUND",
                            Content = new StringContent("CallId not found!")
                        });

                return call.MeterReadings;
            }
            catch (HttpResponseException)
            {
                // Rethrowing here keeps the 404 above from being caught by the catch-all below and
                // turned into a 500.
                throw;
            }
            catch
            {
                // A bare catch also traps exceptions that do not derive from Exception; the 500
                // carries no body.
                throw new HttpResponseException(new HttpResponseMessage(HttpStatusCode.InternalServerError));
            }
        }

        //
        // GET: /api/calldetails/callid/meters/meterid

        [ActionName("DefaultAction")]
        public CallMeter Get(int callid, int id)
        {
            try
            {
                if (SBL_Call.CallIsEligible(callid))
                {
                    // The inner Get may throw a 500; the HttpResponseException handler below
                    // passes it on unchanged.
                    var meters = Get(callid);

                    foreach (CallMeter m in meters)
                    {
                        // The first reading with a matching MeterID wins; later duplicates are
                        // never reached.
                        if (m.MeterID == id)
                            return m;
                    }
                }
                // This is reached for an ineligible call and also for an eligible call with no
                // such reading, e.g. callid 42 with readings 1 and 2 asked for id 3.
                throw new HttpResponseException(new HttpResponseMessage(HttpStatusCode.NotFound));
            }
            catch (HttpResponseException ex)
            {
                throw;
            }
            catch
            {
                throw new HttpResponseException(new HttpResponseMessage(HttpStatusCode.InternalServerError));
            }
        }

        //
        // POST: /api/calldetails/callid/meters

        [ActionName("DefaultAction")]
        public CallMeter[] Post(int callid, CallMeter[] meters)
        {
            try
            {
                // A historical call (callid of zero or less) is never updated; the action just
                // returns its current readings.
                if (callid > 0)
                {
                    if (SBL_Call.CallIsEligible(callid))
                    {
                        // Credits sent by the client are applied only when the ShowMeterCredits
                        // option "Enabled" is "1"; otherwise the stored credits stay.
                        bool allowEditCredit = Globals.Configuration.GetOption(Globals.Constants.RTFeatures.ShowMeterCredits, "Enabled") == "1";

                        SBL_Call c = new SBL_Call();
                        // LoadMeters needs only CallID set on the Call to fill in its readings.
                        Call call = new Call() {CallID = callid};

                        // Readings are loaded from the server and only the editable fields are
                        // copied over, so other fields cannot be changed by the client.
                        c.LoadMeters(ref call);


                        // Posted meters whose MeterID matches no stored reading are ignored.
                        foreach (CallMeter cm in meters)
                        {
                            // Each posted meter scans the stored readings, so n posted against m
                            // stored takes up to n×m comparisons; if the same MeterID is posted
                            // twice, the later entry's values overwrite the earlier ones.
                            foreach (CallMeter m in call.MeterReadings)
                            {
                                if (cm.MeterID == m.MeterID)
                                {
                                    m.MeterDisplay = cm.MeterDisplay;
                                    // E.g. stored credits 5 and posted credits 8: the set saved
                                    // holds 8 when the option is "1" and 5 otherwise.
                                    m.MeterCredits = allowEditCredit ? cm.MeterCredits : m.MeterCredits;
                                    m.Remarks = cm.Remarks;
                                    // The Delete flag is passed on as the client set it, and
                                    // acting on it is left to UpdateMeters.
                                    m.Delete = cm.Delete;
                                    break;
                                }
                            }
                        }

                        // The whole reading set is saved, not just the ones that changed.
                        c.UpdateMeters(callid, call.MeterReadings);
                    }
                    else
                        throw new HttpResponseException(
                            new HttpResponseMessage(HttpStatusCode.NotFound)
                            {
                                ReasonPhrase = "ITEM_NOT_FOUND",
                                Content = new StringContent("CallId not found!")
                            });
                }
                // This runs for historical calls too; eligibility is then checked only inside Get.
                return Get(callid);
            }
            catch (HttpResponseException)
            {
                throw;
            }
            catch (System.ApplicationException e)
            {
                // An ApplicationException reaching here comes from the option lookup, LoadMeters
                // or UpdateMeters, because Get already turns its own failures into
                // HttpResponseException.
                throw new HttpResponseException(new HttpResponseMessage()
                {
                    Content = new StringContent(e.Message),
                    StatusCode = HttpStatusCode.Conflict,
                    ReasonPhrase = "APPLICATION_ERROR"
                });
            }
            catch (Exception)
            {
                throw new HttpResponseException(new HttpResponseMessage(HttpStatusCode.InternalServerError));
            }
        }

        //
        // POST: /api/calldetails/callid/meters/meterid

        [ActionName("DefaultAction")]
        public CallMeter Post(int callid, int id, CallMeter meter)
        {
            try
            {
                // A historical callid skips the update and goes straight to the single-reading Get
                // below.
                if (callid > 0)
                {
                    if (SBL_Call.CallIsEligible(callid))
                    {
                        // This is the same credit rule as the batch post: credits are applied only
                        // when the option equals "1".
                        bool allowEditCredit = Globals.Configuration.GetOption(Globals.Constants.RTFeatures.ShowMeterCredits, "Enabled") == "1";

                        SBL_Call c = new SBL_Call();
                        Call call = new Call() {CallID = callid};

                        c.LoadMeters(ref call);

                        // If no reading has this id, the unchanged set is still saved and the
                        // reload below answers 404.
                        for (int i = 0; i < call.MeterReadings.Length; i++)
                        {
                            // The index loop stops at the first reading with this id, so any later
                            // duplicate is left unchanged.
                            if (call.MeterReadings[i].MeterID == id)
                            {
                                CallMeter m = call.MeterReadings[i];

                                m.MeterDisplay = meter.MeterDisplay;
                                m.MeterCredits = allowEditCredit ? meter.MeterCredits : m.MeterCredits;
                                m.Remarks = meter.Remarks;
                                m.Delete = meter.Delete;

                                break;
                            }
                        }

                        // The whole set is saved even though at most one reading changed.
                        c.UpdateMeters(callid, call.MeterReadings);
                    }
                    else
                        throw new HttpResponseException(
                            new HttpResponseMessage(HttpStatusCode.NotFound)
                            {
                                ReasonPhrase = "ITEM_NOT_FOUND",
                                Content = new StringContent("CallId not found!")
                            });
                }

                // This reloads through the single-reading Get, so the reply shows what was stored,
                // not the posted meter.
                return Get(callid, id);
            }
            catch (HttpResponseException)
            {
                throw;
            }
            catch (System.ApplicationException e)
            {
                throw new HttpResponseException(new HttpResponseMessage()
                {
                    Content = new StringContent(e.Message),
                    StatusCode = HttpStatusCode.Conflict,
                    ReasonPhrase = "APPLICATION_ERROR"
                });
            }
            catch (Exception)
            {
                // Only exceptions that are neither HttpResponseException nor ApplicationException
                // get here, and the 500 has no body.
                throw new HttpResponseException(new HttpResponseMessage(HttpStatusCode.InternalServerError));
            }
        }
    }
}
