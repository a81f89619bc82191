/*
 * Serves the HTTP endpoints a technician uses on service calls: listing and reading calls, editing
 * call fields, moving a call through scheduling, dispatch, arrival, departure and holds, and
 * completing it with an optional PDF summary that is emailed or attached. The acting technician is
 * always Globals.Environment.AgentID, never a request value. Write actions gate on feature rights
 * through CheckRights and on IsCallEditable, which tests a positive id, the technician's role, the
 * status letter and the order check. Most of them end by returning Get(id), so the client receives
 * the reloaded call with its editability map. HttpResponseException passes through unchanged, and
 * other exceptions are mapped to 403, 409 or 500.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Mail;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Http;
using prirorel.RemoteTechObj;
using prirorel.RemoteTechWS;
using prirorel.ServerBLObjects;
using Globals;
using RT.Localization;
using TA.Core;
using static Globals.Constants;

namespace RT.UI.Controllers
{
    /// <summary>
    /// Incoming DateTime values are converted with ToLocalTime and then TranslateToSQLServer before
    /// storage. Get converts CallDate and EstStartDate back with ToUniversalTime, so clients send
    /// and receive UTC on every path here.
    /// </summary>
    public class CallsController : RtApiController
    {
        /// <summary>
        /// Lists calls for the current technician as returned by LoadCallsByFilter with the "O"
        /// status argument. The date range spans SqlDateTime.MinValue to MaxValue, so the dates
        /// exclude nothing. The result maps each CallID to itself and acts as a set of ids.
        /// </summary>
        [ActionName("DefaultAction")]
        public Dictionary<int, int> Get()
        {
            try
            {
                Dictionary<int, int> callIds = new Dictionary<int, int>();
                SBL_Call CallBL = new SBL_Call();
                DataSet calls;

                CallBL.LoadCallsByFilter(SqlDateTime.MinValue.Value, SqlDateTime.MaxValue.Value, Globals.Environment.AgentID.ToString(), "", "O", "", "", out calls, true, new List<string>());
                // A null DataSet yields an empty dictionary rather than an error, and only the
                // first table is read.
                if (calls != null)
                {
                    foreach (DataRow row in calls.Tables[0].Rows)
                    {
                        // Dictionary.Add throws on a repeated CallID, and the catch below turns
                        // that into a 500 for the whole request.
                        callIds.Add((int)row["CallID"], (int)row["CallID"]);
                    }
                }

                return callIds;
            }
            catch (Exception)
            {
                // Every failure here, including a repeated key, becomes a bare 500 with no detail.
                throw new HttpResponseException(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Chooses the store by the sign of id. A positive id loads the live call through
        /// LoadCallDetails; any other id loads a historical call by its absolute value, so -42
        /// reads historical call 42 and 0 reads historical 0. The result may be null when nothing
        /// is found; Get tests for that before using it.
        /// </summary>
        public static Call LoadCall(int id)
        {
            Call call = null;
            SBL_Call CallBL = new SBL_Call();

            // Negative ids refer to historical calls
            if (id > 0)
            {
                CallBL.LoadCallDetails(id, out call);
            }
            else
            {
                CallBL.LoadHistoricalCallDetails(Math.Abs(id), out call);
            }

            return call;
        }

        /// <summary>
        /// Returns one call, live or historical, after CallIsEligible has approved the id for this
        /// agent. A null result, or one whose CallID differs from the requested id, gives 404.
        /// Before return the editability map is filled in and both dates are converted to UTC.
        /// </summary>
        [ActionName("DefaultAction")]
        public Call Get(int id)
        {
            try
            {
                if (SBL_Call.CallIsEligible(id))
                {
                    Call call = LoadCall(id);
                    if (call != null && call.CallID == id)
                    {
                        // GetEditability adds keys with Dictionary.Add, so it may run only once
                        // per Call object; here it runs on the object just loaded.
                        GetEditability(ref call);
                        // ToUniversalTime treats a DateTime of unspecified Kind as local time,
                        // which matches the write paths that store values converted with
                        // ToLocalTime.
                        call.CallDate = call.CallDate.ToUniversalTime();
                        call.EstStartDate = call.EstStartDate.ToUniversalTime();
                        return call;
                    }
                    throw new HttpResponseException(HttpStatusCode.NotFound);
                }
                throw new HttpResponseException(HttpStatusCode.NotFound);
            }
            catch (HttpResponseException)
            {
                // HttpResponseException is rethrown unchanged so the 404s above are not replaced
                // by the general 500 below.
                throw;
            }
            catch (Exception)
            {
                throw new HttpResponseException(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Lighter variant of Get. Live calls load only the header through LoadCallHeader, while
        /// non-positive ids still load full historical details. Unlike Get, it does not compare the
        /// loaded CallID with the id and does not convert dates to UTC, so header dates come back
        /// as stored.
        /// </summary>
        [HttpGet]
        public Call GetHeader(int id)
        {
            try
            {
                if (!SBL_Call.CallIsEligible(id))
                {
                    throw new HttpResponseException(HttpStatusCode.NotFound);
                }

                SBL_Call CallBL = new SBL_Call();
                Call call = null;

                if (id > 0)
                {
                    CallBL.LoadCallHeader(id, out call);
                }
                else
                {
                    CallBL.LoadHistoricalCallDetails(Math.Abs(id), out call);
                }

                // The header still receives the full editability map, so a client can decide on
                // edit controls without loading the details.
                GetEditability(ref call);
                return call;
            }
            catch (HttpResponseException)
            {
                throw;
            }
            catch (Exception)
            {
                throw new HttpResponseException(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// mode is passed to LoadCallHistory unchanged, with "entity" when the query string omits
        /// it. An ineligible id returns an empty array with 200 rather than 404, so an unknown call
        /// looks the same as a call with no history.
        /// </summary>
        [HttpGet]
        public CallHistory[] History(int id, string mode = "entity")
        {
            try
            {
                if (SBL_Call.CallIsEligible(id))
                {
                    List<CallHistory> history;
                    new SBL_Call().LoadCallHistory(id, mode, out history);
                    return history.ToArray();
                }
                return new CallHistory[0];
            }
            catch (Exception)
            {
                throw new HttpResponseException(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// With the default id 0 only the technician's bins come back, under "Bins". A nonzero id
        /// also loads current stock through LoadCurrentStock and adds its "Items" and "Stock"
        /// dictionaries to the result. The id is passed to getTechBins as well. Any exception
        /// discards the partial result and answers 500.
        /// </summary>
        [HttpGet]
        public Dictionary<string, object> AvailableBins(int id = 0)
        {
            Dictionary<string, object> result = new Dictionary<string, object>();
            try
            {
                Dictionary<int, BinInfo> bins = new Dictionary<int, BinInfo>();
                foreach (BinInfo bin in SBL_Utils.getTechBins(Globals.Environment.AgentID, id).ToArray())
                {
                    // Bins are keyed by BinID, so a BinID repeated in the list makes Add throw and
                    // the request fails with 500.
                    bins.Add(bin.BinID, bin);
                }
                result.Add("Bins", bins);

                if (id != 0)
                {
                    Dictionary<int, ItemInfo> items;
                    Dictionary<int, Dictionary<int, StockInfo>> stock;
                    SBL_Inventory.LoadCurrentStock(Globals.Environment.AgentID, 0, id, out items, out stock, true);
                    result.Add("Items", items);
                    result.Add("Stock", stock);
                }
            }
            catch (Exception)
            {
                throw new HttpResponseException(HttpStatusCode.InternalServerError);
            }
            return result;
        }

        /// <summary>
        /// Fills callEditability, which must already be a Dictionary&lt;string, object&gt; without
        /// these keys; otherwise the cast fails or Add throws. "editable" starts false. For a live
        /// call (CallID above 0), "technicianType" is "primary" or "assistant" when the agent is
        /// one of them and is omitted otherwise. IsEditable then sets "editable" and adds "reason"
        /// when the answer is false. Historical calls skip these checks and get reason
        /// "HISTORICAL".
        /// </summary>
        private void GetEditability(ref Call calldata)
        {
            Dictionary<string, object> editability = (Dictionary<string, object>)calldata.callEditability;
            editability.Add("editable", false);

            if (calldata.CallID > 0)
            {
                try
                {
                    SBL_Call CallBL = new SBL_Call();

                    // Primary is tested first, so an agent listed both as primary and as assistant
                    // is reported as primary.
                    if (calldata.TechnicianID == Globals.Environment.AgentID)
                    {
                        editability.Add("technicianType", "primary");
                    }
                    else if (calldata.Assistants.Any(x => x.ID == Globals.Environment.AgentID))
                    {
                        editability.Add("technicianType", "assistant");
                    }

                    string reason;
                    if (CallBL.IsEditable(calldata, out reason))
                    {
                        // The indexer is used here because "editable" was already added above, and
                        // a second Add would throw.
                        editability["editable"] = true;
                    }
                    else
                    {
                        editability["editable"] = false;
                        editability["reason"] = reason;
                    }
                }
                catch (Exception)
                {
                    throw new HttpResponseException(HttpStatusCode.InternalServerError);
                }
            }
            else
            {
                editability.Add("reason", "HISTORICAL");
            }
        }

        /// <summary>
        /// Only the primary technician may change the estimated start, and only while the status is
        /// D, S or P and CallIsEditableByOrder agrees. The response echoes the UTC value as
        /// received, not the converted local value that was written.
        /// </summary>
        [HttpPost]
        public object UpdateEstStart(int id, [FromBody] DateTime eststart)
        {
            try
            {
                if (IsCallEditable(id, true, "DSP"))
                {
                    new SBL_Call().UpdateEstStart(id, Globals.Environment.TranslateToSQLServer(eststart.ToLocalTime()));
                    return new { eststart };
                }
                // 403 INVALID_STATE covers every failed IsCallEditable test: a non-positive id,
                // the wrong role, the wrong status or the order check.
                throw new HttpResponseException(new HttpResponseMessage { StatusCode = HttpStatusCode.Forbidden, ReasonPhrase = "INVALID_STATE", Content = new StringContent("ESTIMATED_START_CANNOT_BE_MODIFIED_AT_THIS_TIME") });
            }
            catch (HttpResponseException)
            {
                throw;
            }
            catch (ApplicationException apex)
            {
                // SBL_Call reports business-rule failures as ApplicationException. Here they
                // become 409 with the message as body; other actions in this controller map the
                // same exception to 403 or 500.
                throw new HttpResponseException(new HttpResponseMessage { StatusCode = HttpStatusCode.Conflict, ReasonPhrase = "APPLICATION_ERROR", Content = new StringContent(apex.Message) });
            }
            catch (Exception)
            {
                throw new HttpResponseException(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// The rights check runs before editability, so a disabled feature gives the
        /// insufficient-rights response even for a call that could not be edited anyway.
        /// </summary>
        [HttpPost]
        public object UpdateDescription(int id, [FromBody] string description)
        {
            try
            {
                CheckRights(new[] { new NeededRight { RtFeature = RTFeatures.AllowDescriptionEdit, Right = "Enabled", ExpectedValue = "1", ErrorDescription = "ALLOW_DESCRIPTION_EDIT_NOT_ENABLED" } });

                if (IsCallEditable(id, true, "DSP"))
                {
                    // Null becomes empty, and the 255 limit applies after trimming: 250 characters
                    // plus 10 trailing spaces pass. An empty description is accepted and written.
                    description = (description ?? "").Trim();
                    if (description.Length <= 255)
                    {
                        new SBL_Call().UpdateDescription(id, description);
                        return new { description };
                    }
                    throw new HttpResponseException(new HttpResponseMessage { StatusCode = HttpStatusCode.Conflict, ReasonPhrase = "MAX_LENGTH_EXCEEDED", Content = new StringContent("THE_DESCRIPTION_MAY_NOT_EXCEED_255_CHARACTERS") });
                }
                throw new HttpResponseException(new HttpResponseMessage { StatusCode = HttpStatusCode.Forbidden, ReasonPhrase = "INVALID_STATE", Content = new StringContent("DESCRIPTION_CANNOT_BE_MODIFIED_AT_THIS_TIME") });
            }
            catch (HttpResponseException)
            {
                throw;
            }
            catch (Exception)
            {
                throw new HttpResponseException(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Same flow as UpdateDescription, gated by AllowIPAddressEdit, with a 50-character limit
        /// on the trimmed value.
        /// </summary>
        [HttpPost]
        public object UpdateIpAddress(int id, [FromBody] string ipaddress)
        {
            try
            {
                CheckRights(new[] { new NeededRight { RtFeature = RTFeatures.AllowIPAddressEdit, Right = "Enabled", ExpectedValue = "1", ErrorDescription = "ALLOW_IP_ADDRESS_EDIT_IS_NOT_ENABLED" } });

                if (IsCallEditable(id, true, "DSP"))
                {
                    ipaddress = (ipaddress ?? "").Trim();
                    if (ipaddress.Length <= 50)
                    {
                        new SBL_Call().UpdateIPAddress(id, ipaddress);
                        return new { ipaddress };
                    }
                    throw new HttpResponseException(new HttpResponseMessage { StatusCode = HttpStatusCode.Conflict, ReasonPhrase = "MAX_LENGTH_EXCEEDED", Content = new StringContent("THE_IP_ADDRESS_MAY_NOT_EXCEED_55_CHARACTERS") });
                }
                throw new HttpResponseException(new HttpResponseMessage { StatusCode = HttpStatusCode.Forbidden, ReasonPhrase = "INVALID_STATE", Content = new StringContent("IP_ADDRESS_CANNOT_BE_MODIFIED_AT_THIS_TIME") });
            }
            catch (HttpResponseException)
            {
                throw;
            }
            catch (Exception)
            {
                throw new HttpResponseException(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Same flow gated by AllowMACAddressEdit, with a 32-character limit after trimming. No
        /// format check is made here, so any text within the limit is passed to UpdateMACAddress.
        /// </summary>
        [HttpPost]
        public object UpdateMacAddress(int id, [FromBody] string macaddress)
        {
            try
            {
                CheckRights(new[] { new NeededRight { RtFeature = RTFeatures.AllowMACAddressEdit, Right = "Enabled", ExpectedValue = "1", ErrorDescription = "ALLOW_MAC_ADDRESS_EDIT_IS_NOT_ENABLED" } });

                if (IsCallEditable(id, true, "DSP"))
                {
                    macaddress = (macaddress ?? "").Trim();
                    if (macaddress.Length <= 32)
                    {
                        new SBL_Call().UpdateMACAddress(id, macaddress);
                        return new { macaddress };
                    }
                    throw new HttpResponseException(new HttpResponseMessage { StatusCode = HttpStatusCode.Conflict, ReasonPhrase = "MAX_LENGTH_EXCEEDED", Content = new StringContent("THE_MAC_ADDRESS_MAY_NOT_EXCEED_32_CHARACTERS") });
                }
                throw new HttpResponseException(new HttpResponseMessage { StatusCode = HttpStatusCode.Forbidden, ReasonPhrase = "INVALID_STATE", Content = new StringContent("MAC_ADDRESS_CANNOT_BE_MODIFIED_AT_THIS_TIME") });
            }
            catch (HttpResponseException)
            {
                throw;
            }
            catch (Exception)
            {
                throw new HttpResponseException(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Updates the location remarks under AllowLocationRemarksEdit, with a 128-character limit
        /// after trimming. The response echoes the trimmed value under the key equipmentlocation.
        /// </summary>
        [HttpPost]
        public object UpdateEquipmentLocation(int id, [FromBody] string equipmentlocation)
        {
            try
            {
                CheckRights(new[] { new NeededRight { RtFeature = RTFeatures.AllowLocationRemarksEdit, Right = "Enabled", ExpectedValue = "1", ErrorDescription = "ALLOW_LOCATION_REMARKS_EDIT_IS_NOT_ENABLED" } });

                if (IsCallEditable(id, true, "DSP"))
                {
                    equipmentlocation = (equipmentlocation ?? "").Trim();
                    if (equipmentlocation.Length <= 128)
                    {
                        new SBL_Call().UpdateEquipLocationRemarks(id, equipmentlocation);
                        return new { equipmentlocation };
                    }
                    throw new HttpResponseException(new HttpResponseMessage { StatusCode = HttpStatusCode.Conflict, ReasonPhrase = "MAX_LENGTH_EXCEEDED", Content = new StringContent("THE_LOCATION_REMARKS_MAY_NOT_EXCEED_128_CHARACTERS") });
                }
                throw new HttpResponseException(new HttpResponseMessage { StatusCode = HttpStatusCode.Forbidden, ReasonPhrase = "INVALID_STATE", Content = new StringContent("EQUIPMENT_LOCATION_CANNOT_BE_MODIFIED_AT_THIS_TIME") });
            }
            catch (HttpResponseException)
            {
                throw;
            }
            catch (Exception)
            {
                throw new HttpResponseException(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Writes the miscellaneous charge, the preventative maintenance flag, the delay code and
        /// the notes for a call the agent is primary on. Web API binds the complex Call argument
        /// from the request body by default, but only the fields passed to CallBL.UpdateMisc are
        /// used.
        /// </summary>
        [HttpPost]
        public Call UpdateMisc(int id, Call call)
        {
            try
            {
                if (IsCallEditable(id, true, "DSP"))
                {
                    SBL_Call CallBL = new SBL_Call();

                    // With a standard adjustment the client's amount and description are
                    // discarded. The stored standard values replace them, or 0 and an empty
                    // description when LoadStandardAdjustment returns false.
                    if (call.UseStandardAdjustment)
                    {
                        double amount;
                        string description;
                        if (CallBL.LoadStandardAdjustment(id, out amount, out description))
                        {
                            call.MiscAmount.HomeAmount = Convert.ToDecimal(amount);
                            call.MiscDescription = description;
                        }
                        else
                        {
                            call.MiscAmount.HomeAmount = 0m;
                            call.MiscDescription = "";
                        }
                    }
                    else
                    {
                        // Otherwise the amount is taken as entered in the call's currency. The
                        // existing call supplies CurrencyID, and SetHomeAmount receives the
                        // entered Amount together with the call's ExchangeRate. This branch reads
                        // the call a second time to get them.
                        Call existingCall = LoadCall(id);
                        call.MiscAmount.CurrencyID = existingCall.CurrencyID;
                        call.MiscAmount.SetHomeAmount(call.MiscAmount.Amount, existingCall.ExchangeRate);
                    }

                    // HomeAmount is stored as a double, so the decimal is converted. The return is
                    // a full reload through Get, which applies eligibility and UTC conversion
                    // again.
                    CallBL.UpdateMisc(id, call.UseStandardAdjustment, Convert.ToDouble(call.MiscAmount.HomeAmount), call.MiscDescription, call.PreventativeMaintenance, call.DelayCodeID, call.Notes);
                    return Get(id);
                }
                throw new HttpResponseException(new HttpResponseMessage { StatusCode = HttpStatusCode.Forbidden, ReasonPhrase = "INVALID_STATE", Content = new StringContent("CALL_CANNOT_BE_MODIFIED_AT_THIS_TIME") });
            }
            catch (HttpResponseException)
            {
                throw;
            }
            catch (Exception)
            {
                throw new HttpResponseException(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Requires AllowCallTypeChange and primary-technician editability. calltypeid comes from
        /// the body and is passed to UpdateCallType without further checks in this controller.
        /// </summary>
        [HttpPost]
        public Call ChangeCallType(int id, [FromBody] int calltypeid)
        {
            try
            {
                CheckRights(new[] { new NeededRight { RtFeature = RTFeatures.AllowCallTypeChange, Right = "Enabled", ExpectedValue = "1", ErrorDescription = "ALLOW_CALL_TYPE_CHANGE_IS_NOT_ENABLED" } });

                if (IsCallEditable(id, true, "DSP"))
                {
                    new SBL_Call().UpdateCallType(id, calltypeid);
                    return Get(id);
                }
                throw new HttpResponseException(new HttpResponseMessage { StatusCode = HttpStatusCode.Forbidden, ReasonPhrase = "INVALID_STATE", Content = new StringContent("CALL_TYPE_CANNOT_BE_MODIFIED_AT_THIS_TIME") });
            }
            catch (HttpResponseException)
            {
                throw;
            }
            catch (Exception)
            {
                throw new HttpResponseException(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Both AllowAssists rights, Enabled and EditAssistants, must be "1", and missing ones are
        /// reported together. This action does not use IsCallEditable: it checks the status letter
        /// and the caller's role itself, also allows status H and skips the order check.
        /// </summary>
        [HttpPost]
        public Call RemoveAssistant(int id, [FromBody] int assistantid)
        {
            try
            {
                CheckRights(new[]
                {
                    new NeededRight { RtFeature = RTFeatures.AllowAssists, Right = "Enabled", ExpectedValue = "1", ErrorDescription = "ALLOW_ASSISTS_IS_NOT_ENABLED" },
                    new NeededRight { RtFeature = RTFeatures.AllowAssists, Right = "EditAssistants", ExpectedValue = "1", ErrorDescription = "ALLOW_ASSISTS_BIGGER_THAN_EDIT_ASSISTANS_IS_NOT_ENABLED" }
                });

                Call call;
                new SBL_Call().LoadCallHeader(id, out call);

                // IndexOf on "DSPH" is a substring search. Status "H" gives 3 and passes, a status
                // other than D, S, P or H gives -1 and a 409, and an empty status would give 0 and
                // pass.
                if ("DSPH".IndexOf(call.Status) < 0)
                {
                    throw new HttpResponseException(new HttpResponseMessage { StatusCode = HttpStatusCode.Conflict, ReasonPhrase = "INCOMPATIBLE_STATUS", Content = new StringContent("ASSISTANTS_CANNOT_BE_REMOVED_DUE_TO_CALLS_CURRENT_STATUS") });
                }

                // Only the primary technician or the assistant himself may remove an assistant
                if (call.TechnicianID == Globals.Environment.AgentID || assistantid == Globals.Environment.AgentID)
                {
                    SBL_Call.RemoveAssistant(id, assistantid);
                }
                else
                {
                    throw new HttpResponseException(new HttpResponseMessage { StatusCode = HttpStatusCode.Forbidden, ReasonPhrase = "INVALID_STATE", Content = new StringContent("ONLY_PRIMARY_TECH_OR_ASSISTANT_BEING_REMOVED_CAN_PERFORM_ACTION") });
                }

                return Get(id);
            }
            catch (HttpResponseException)
            {
                throw;
            }
            catch (Exception)
            {
                throw new HttpResponseException(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Scheduling is allowed only from status P and only for the primary technician. The call
        /// is reloaded after the change so that the SCHEDULE text message is built from the updated
        /// record. If sending throws, the client gets a 500 although the schedule is already saved.
        /// </summary>
        [HttpPost]
        public Call Schedule(int id, [FromBody] DateTime scheduledDate)
        {
            try
            {
                if (IsCallEditable(id, true, "P"))
                {
                    new SBL_Call().Schedule(id, Globals.Environment.TranslateToSQLServer(scheduledDate.ToLocalTime()));
                    Call scheduledCall = Get(id);
                    SBL_Call.SendTextMessage(scheduledCall, CallEventHistoryEntryTypes.SCHEDULE);
                    return scheduledCall;
                }
                throw new HttpResponseException(new HttpResponseMessage { StatusCode = HttpStatusCode.Forbidden, ReasonPhrase = "INVALID_STATE", Content = new StringContent("CALL_CANNOT_BE_SCHEDULED_AT_THIS_TIME") });
            }
            catch (HttpResponseException)
            {
                throw;
            }
            catch (Exception)
            {
                throw new HttpResponseException(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Reverse of Schedule: allowed only from status S for the primary technician, and it sends
        /// no text message.
        /// </summary>
        [HttpPost]
        public Call Unschedule(int id)
        {
            try
            {
                if (IsCallEditable(id, true, "S"))
                {
                    new SBL_Call().UnSchedule(id);
                    return Get(id);
                }
                throw new HttpResponseException(new HttpResponseMessage { StatusCode = HttpStatusCode.Forbidden, ReasonPhrase = "INVALID_STATE", Content = new StringContent("CALL_CANNOT_BE_UNSCHEDULED_AT_THIS_TIME") });
            }
            catch (HttpResponseException)
            {
                throw;
            }
            catch (Exception)
            {
                throw new HttpResponseException(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Lists holds for a live, eligible call, passing showhistory to LoadHolds. For a
        /// non-positive or ineligible id nothing is loaded, and the Holds value of a new, empty
        /// Call is returned with 200 rather than 404.
        /// </summary>
        [HttpGet]
        public CallHold[] Holds(int id, bool showhistory = false)
        {
            try
            {
                SBL_Call CallBL = new SBL_Call();
                Call call = new Call();

                if (id > 0 && SBL_Call.CallIsEligible(id))
                {
                    call.CallID = id;
                    CallBL.LoadHolds(ref call, showhistory);
                }

                return call.Holds;
            }
            catch (Exception)
            {
                throw new HttpResponseException(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Only the primary technician may release holds, and CanHoldBeReleased must accept the
        /// given reportholdid, which is null when omitted. There is no IsCallEditable check; the
        /// role and CanHoldBeReleased are the only gates.
        /// </summary>
        [HttpPost]
        public Call ReleaseHold(int id, int? reportholdid = null)
        {
            try
            {
                SBL_Call CallBL = new SBL_Call();
                Call call = null;
                CallBL.LoadCallHeader(id, out call);

                if (call.TechnicianID != Globals.Environment.AgentID)
                {
                    throw new HttpResponseException(new HttpResponseMessage { StatusCode = HttpStatusCode.Forbidden, ReasonPhrase = "INVALID_STATE", Content = new StringContent("ONLY_PRIMARY_TECH_CAN_RELEASE_HOLDS") });
                }
                if (!CallBL.CanHoldBeReleased(id, reportholdid))
                {
                    throw new HttpResponseException(new HttpResponseMessage { StatusCode = HttpStatusCode.Forbidden, ReasonPhrase = "INVALID_STATE", Content = new StringContent("THE_SELECTED_HOLD_CANNOT_BE_RELEASED") });
                }

                // The previous code is read before the release. Afterwards the new code counts
                // only while the status is still H, and as 0 otherwise. Example: a call held with
                // code 7 that leaves H compares 7 with 0 and sends SET_RELEASE_HOLD; if it is
                // still H with code 7, 7 equals 7 and nothing is sent.
                int previousHoldCodeID = call.OnHoldCodeID;
                CallBL.ReleaseFromOnHold(id, reportholdid);
                call = Get(id);

                if (previousHoldCodeID != (call.Status.Equals("H", StringComparison.InvariantCultureIgnoreCase) ? call.OnHoldCodeID : 0))
                {
                    SBL_Call.SendTextMessage(call, CallEventHistoryEntryTypes.SET_RELEASE_HOLD);
                }

                return call;
            }
            catch (HttpResponseException)
            {
                throw;
            }
            catch (Exception)
            {
                throw new HttpResponseException(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Primary technician only. CanHoldBeSet receives only the hold code, not the call. Web API
        /// binds simple parameters such as holdcodeid from the URI by default. An
        /// ApplicationException from SetOnHold answers 500 with its message.
        /// </summary>
        [HttpPost]
        public Call SetHold(int id, int holdcodeid)
        {
            try
            {
                SBL_Call CallBL = new SBL_Call();
                Call call = null;
                CallBL.LoadCallHeader(id, out call);

                if (call.TechnicianID != Globals.Environment.AgentID)
                {
                    throw new HttpResponseException(new HttpResponseMessage { StatusCode = HttpStatusCode.Forbidden, ReasonPhrase = "INVALID_STATE", Content = new StringContent("ONLY_PRIMARY_TECH_CAN_SET_HOLDS") });
                }
                if (!CallBL.CanHoldBeSet(holdcodeid))
                {
                    throw new HttpResponseException(new HttpResponseMessage { StatusCode = HttpStatusCode.Forbidden, ReasonPhrase = "INVALID_STATE", Content = new StringContent("THE_SELECTED_HOLD_CANNOT_BE_SET") });
                }

                // The previous code counts only while the call is in H, so an OnHoldCodeID on a
                // call not in H is ignored. Example: status P with code 3 counts as 0, so setting
                // hold 5 compares 0 with 5 and sends the message; setting 5 again on a call
                // already held with 5 sends nothing.
                int previousHoldCodeID = call.Status.Equals("H", StringComparison.InvariantCultureIgnoreCase) ? call.OnHoldCodeID : 0;
                CallBL.SetOnHold(id, holdcodeid);
                call = Get(id);

                if (previousHoldCodeID != call.OnHoldCodeID)
                {
                    SBL_Call.SendTextMessage(call, CallEventHistoryEntryTypes.SET_RELEASE_HOLD);
                }

                return call;
            }
            catch (HttpResponseException)
            {
                throw;
            }
            catch (ApplicationException apex)
            {
                throw new HttpResponseException(new HttpResponseMessage { StatusCode = HttpStatusCode.InternalServerError, ReasonPhrase = "APPLICATION_ERROR", Content = new StringContent(apex.Message) });
            }
            catch (Exception)
            {
                throw new HttpResponseException(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Available only when Globals.Configuration.EnableHelpDesk is set. Both ids must be
        /// positive, so historical calls and missing labor ids answer 404 before anything is
        /// loaded. primaryOnly is false, so assistants may edit. Trimmed remarks of at most 1024
        /// characters go into the remarks argument of UpdateLaborNotes, with null for notes.
        /// </summary>
        [HttpPost]
        public Call UpdateLaborRemarks(int id, int laborid, [FromBody] string remarks)
        {
            try
            {
                if (!Globals.Configuration.EnableHelpDesk)
                {
                    throw new HttpResponseException(new HttpResponseMessage { StatusCode = HttpStatusCode.Forbidden, ReasonPhrase = "INSUFFICIENT_RIGHTS", Content = new StringContent("EAUTO_HELPDESK_MODULE_NOT_ENABLED") });
                }
                if (id <= 0 || laborid <= 0)
                {
                    throw new HttpResponseException(HttpStatusCode.NotFound);
                }

                if (IsCallEditable(id, false, "DSP"))
                {
                    remarks = (remarks ?? "").Trim();
                    if (remarks.Length <= 1024)
                    {
                        new SBL_Call().UpdateLaborNotes(id, laborid, remarks, null);
                        return Get(id);
                    }
                    throw new HttpResponseException(new HttpResponseMessage { StatusCode = HttpStatusCode.Conflict, ReasonPhrase = "MAX_LENGTH_EXCEEDED", Content = new StringContent("THE_LABOR_REMARKS_MAY_NOT_EXCEED_1024_CHARACTERS") });
                }
                throw new HttpResponseException(new HttpResponseMessage { StatusCode = HttpStatusCode.Forbidden, ReasonPhrase = "INVALID_STATE", Content = new StringContent("LABOR_REMARKS_CANNOT_BE_MODIFIED_AT_THIS_TIME") });
            }
            catch (HttpResponseException)
            {
                throw;
            }
            catch (Exception)
            {
                throw new HttpResponseException(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Mirror of UpdateLaborRemarks. The trimmed value goes into the notes argument of
        /// UpdateLaborNotes and null into remarks. The same help-desk gate, id checks and
        /// 1024-character limit apply.
        /// </summary>
        [HttpPost]
        public Call UpdateLaborNotes(int id, int laborid, [FromBody] string notes)
        {
            try
            {
                if (!Globals.Configuration.EnableHelpDesk)
                {
                    throw new HttpResponseException(new HttpResponseMessage { StatusCode = HttpStatusCode.Forbidden, ReasonPhrase = "INSUFFICIENT_RIGHTS", Content = new StringContent("EAUTO_HELPDESK_MODULE_NOT_ENABLED") });
                }
                if (id <= 0 || laborid <= 0)
                {
                    throw new HttpResponseException(HttpStatusCode.NotFound);
                }

                if (IsCallEditable(id, false, "DSP"))
                {
                    notes = (notes ?? "").Trim();
                    if (notes.Length <= 1024)
                    {
                        new SBL_Call().UpdateLaborNotes(id, laborid, null, notes);
                        return Get(id);
                    }
                    throw new HttpResponseException(new HttpResponseMessage { StatusCode = HttpStatusCode.Conflict, ReasonPhrase = "MAX_LENGTH_EXCEEDED", Content = new StringContent("THE_LABOR_NOTES_MAY_NOT_EXCEED_1024_CHARACTERS") });
                }
                throw new HttpResponseException(new HttpResponseMessage { StatusCode = HttpStatusCode.Forbidden, ReasonPhrase = "INVALID_STATE", Content = new StringContent("LABOR_NOTES_CANNOT_BE_MODIFIED_AT_THIS_TIME") });
            }
            catch (HttpResponseException)
            {
                throw;
            }
            catch (Exception)
            {
                throw new HttpResponseException(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Assistants may update odometers. Each reading is optional and written on its own. A body
        /// with neither value changes nothing and just returns the reloaded call. laborid is not
        /// compared with the technician's dispatched labor here.
        /// </summary>
        [HttpPost]
        public Call UpdateOdometers(int id, int laborid, OdometerEntries odometerEntries)
        {
            try
            {
                if (IsCallEditable(id, false, "DSP"))
                {
                    SBL_Call CallBL = new SBL_Call();

                    if (odometerEntries.OdometerStart.HasValue)
                    {
                        CallBL.UpdateStartOdo(id, laborid, odometerEntries.OdometerStart.Value);
                    }
                    if (odometerEntries.OdometerEnd.HasValue)
                    {
                        CallBL.UpdateEndOdo(id, laborid, odometerEntries.OdometerEnd.Value);
                    }

                    return Get(id);
                }
                throw new HttpResponseException(new HttpResponseMessage { StatusCode = HttpStatusCode.Forbidden, ReasonPhrase = "INVALID_STATE", Content = new StringContent("ODOMETERS_CANNOT_BE_MODIFIED_AT_THIS_TIME") });
            }
            catch (HttpResponseException)
            {
                throw;
            }
            catch (Exception)
            {
                throw new HttpResponseException(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Starts a labor record for the current technician on this call. Assistants pass the
        /// editability test. A technician who already has labors on the call also needs the
        /// ReDispatch right. Dispatch returns the new labor id, which links the optional odometer
        /// reading, stored as the start odometer, to that labor.
        /// </summary>
        [HttpPost]
        public Call Dispatch(int id, TimeAndOdometer dispatch)
        {
            try
            {
                Technician tech = SBL_Utils.getTechStatus(Globals.Environment.AgentID);

                // Any nonzero DispatchedCallID blocks a new dispatch, even to this same call; the
                // 409 names that call's number.
                if (tech.DispatchedCallID != 0)
                {
                    throw new HttpResponseException(new HttpResponseMessage { StatusCode = HttpStatusCode.Conflict, ReasonPhrase = "ALREADY_DISPATCHED", Content = new StringContent(string.Format(Strings.YOU_ARE_ALREADY_DISPATCHED_TO_CALL, tech.DispatchedCallNumber)) });
                }
                if (!IsCallEditable(id, false, "DSP"))
                {
                    throw new HttpResponseException(new HttpResponseMessage { StatusCode = HttpStatusCode.Conflict, ReasonPhrase = "CALL_IS_NOT_EDITABLE", Content = new StringContent("CALL_IS_NOT_EDITABLE") });
                }
                if (SBL_Call.TechHasPreviousLaborsOnCall(id, Globals.Environment.AgentID))
                {
                    CheckRights(new[] { new NeededRight { RtFeature = RTFeatures.AdvancedLaborOptions, Right = "ReDispatch", ExpectedValue = "1", ErrorDescription = "ADVANCED_LABOR_OPTIONS_BIGGER_THAN_REDISPATCHING_NOT_ENABLED" } });
                }

                SBL_Call CallBL = new SBL_Call();
                int laborId = CallBL.Dispatch(id, Globals.Environment.TranslateToSQLServer(dispatch.Time.ToLocalTime()), Globals.Environment.AgentID);
                if (dispatch.Odometer.HasValue)
                {
                    CallBL.UpdateStartOdo(id, laborId, dispatch.Odometer.Value);
                }

                Call dispatchedCall = Get(id);
                // The text message is built from the reloaded call. If SendTextMessage throws, the
                // client gets an error although Dispatch and the odometer update have already run.
                SBL_Call.SendTextMessage(dispatchedCall, CallEventHistoryEntryTypes.DISPATCH);
                return dispatchedCall;
            }
            catch (HttpResponseException)
            {
                throw;
            }
            catch (ApplicationException apex)
            {
                throw new HttpResponseException(new HttpResponseMessage { StatusCode = HttpStatusCode.InternalServerError, ReasonPhrase = "APPLICATION_ERROR", Content = new StringContent(apex.Message) });
            }
            catch (Exception)
            {
                throw new HttpResponseException(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// The technician must be dispatched to exactly this call and this labor. Arriving again
        /// when tech.Arrived is already set needs ReArrivalAndDeparture. The optional odometer is
        /// stored as the labor's end odometer, paired with the start odometer written by Dispatch.
        /// </summary>
        [HttpPost]
        public Call Arrive(int id, int laborid, TimeAndOdometer arrival)
        {
            try
            {
                Technician tech = SBL_Utils.getTechStatus(Globals.Environment.AgentID);

                if (tech.DispatchedCallID != id)
                {
                    throw new HttpResponseException(new HttpResponseMessage { StatusCode = HttpStatusCode.Conflict, ReasonPhrase = "NOT_DISPATCHED_TO_A_CALL", Content = new StringContent("YOU_ARE_NOT_CURRENTLY_DISPATCHED_TO_THE_SPECIFIED_CALL") });
                }
                if (tech.DispatchedLaborID != laborid)
                {
                    throw new HttpResponseException(new HttpResponseMessage { StatusCode = HttpStatusCode.Conflict, ReasonPhrase = "INCORRECT_LABOR_RECORD", Content = new StringContent("ONLY_THE_CURRENT_DISPATCHED_LABOR_RECORD_CAN_BE_ARRIVED") });
                }
                if (!IsCallEditable(id, false, "DSP"))
                {
                    throw new HttpResponseException(new HttpResponseMessage { StatusCode = HttpStatusCode.Conflict, ReasonPhrase = "CALL_IS_NOT_EDITABLE", Content = new StringContent("CALL_IS_NOT_EDITABLE") });
                }
                if (tech.Arrived)
                {
                    CheckRights(new[] { new NeededRight { RtFeature = RTFeatures.AdvancedLaborOptions, Right = "ReArrivalAndDeparture", ExpectedValue = "1", ErrorDescription = "ADVANCED_LABOR_OPTIONS_BIGGER_THAN_REARRIVAL_AND_DEPARTURE_IS_NOT_ENABLED" } });
                }

                SBL_Call CallBL = new SBL_Call();
                CallBL.Arrive(id, laborid, Globals.Environment.TranslateToSQLServer(arrival.Time.ToLocalTime()), Globals.Environment.AgentID);
                if (arrival.Odometer.HasValue)
                {
                    CallBL.UpdateEndOdo(id, laborid, arrival.Odometer.Value);
                }

                return Get(id);
            }
            catch (HttpResponseException)
            {
                throw;
            }
            catch (ApplicationException apex)
            {
                throw new HttpResponseException(new HttpResponseMessage { StatusCode = HttpStatusCode.InternalServerError, ReasonPhrase = "APPLICATION_ERROR", Content = new StringContent(apex.Message) });
            }
            catch (Exception)
            {
                throw new HttpResponseException(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Same dispatch and labor checks as Arrive. Departing again when tech.Departed is set
        /// needs ReArrivalAndDeparture. The body carries only the departure time, with no odometer.
        /// </summary>
        [HttpPost]
        public Call Depart(int id, int laborid, [FromBody] DateTime departure)
        {
            try
            {
                Technician tech = SBL_Utils.getTechStatus(Globals.Environment.AgentID);

                if (tech.DispatchedCallID != id)
                {
                    throw new HttpResponseException(new HttpResponseMessage { StatusCode = HttpStatusCode.Conflict, ReasonPhrase = "NOT_DISPATCHED_TO_A_CALL", Content = new StringContent("YOU_ARE_NOT_CURRENTLY_DISPATCHED_TO_THE_SPECIFIED_CALL") });
                }
                if (tech.DispatchedLaborID != laborid)
                {
                    throw new HttpResponseException(new HttpResponseMessage { StatusCode = HttpStatusCode.Conflict, ReasonPhrase = "INCORRECT_LABOR_RECORD", Content = new StringContent("ONLY_THE_CURRENT_DISPATCHED_LABOR_RECORD_CAN_BE_DEPARTED") });
                }
                if (!IsCallEditable(id, false, "DSP"))
                {
                    throw new HttpResponseException(new HttpResponseMessage { StatusCode = HttpStatusCode.Conflict, ReasonPhrase = "CALL_IS_NOT_EDITABLE", Content = new StringContent("CALL_IS_NOT_EDITABLE") });
                }
                if (tech.Departed)
                {
                    CheckRights(new[] { new NeededRight { RtFeature = RTFeatures.AdvancedLaborOptions, Right = "ReArrivalAndDeparture", ExpectedValue = "1", ErrorDescription = "ADVANCED_LABOR_OPTIONS_BIGGER_THAN_REARRIVAL_AND_DEPARTURE_IS_NOT_ENABLED" } });
                }

                new SBL_Call().Depart(id, laborid, Globals.Environment.TranslateToSQLServer(departure.ToLocalTime()), Globals.Environment.AgentID);
                return Get(id);
            }
            catch (HttpResponseException)
            {
                throw;
            }
            catch (ApplicationException apex)
            {
                throw new HttpResponseException(new HttpResponseMessage { StatusCode = HttpStatusCode.InternalServerError, ReasonPhrase = "APPLICATION_ERROR", Content = new StringContent(apex.Message) });
            }
            catch (Exception)
            {
                throw new HttpResponseException(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Cancels the current dispatch, and which case is allowed depends on progress. After
        /// departure it needs UndispatchPostCompletion, before arrival UndispatchPreArrival, and
        /// arrived but not departed is always refused. Refusals and ApplicationException answer
        /// 403; other exceptions answer 500 with their message.
        /// </summary>
        [HttpPost]
        public Call Undispatch(int id, int laborid, [FromBody] DateTime date)
        {
            try
            {
                Technician tech = SBL_Utils.getTechStatus(Globals.Environment.AgentID);

                if (tech.DispatchedCallID != id)
                {
                    throw new HttpResponseException(new HttpResponseMessage { StatusCode = HttpStatusCode.Forbidden, ReasonPhrase = "NOT_DISPATCHED", Content = new StringContent("NOT_CURRENTLY_DISPATCHED_TO_SELECTED_CALL") });
                }
                if (!IsCallEditable(id, false, "DSP"))
                {
                    throw new HttpResponseException(new HttpResponseMessage { StatusCode = HttpStatusCode.Forbidden, ReasonPhrase = "NOT_EDITABLE", Content = new StringContent("CALL_IS_NOT_EDITABLE") });
                }

                // Departed is tested first, so a labor that has both arrived and departed takes
                // the post-completion path and not the refusal below.
                if (tech.Departed)
                {
                    CheckRights(new[] { new NeededRight { RtFeature = RTFeatures.AdvancedLaborOptions, Right = "UndispatchPostCompletion", ExpectedValue = "1", ErrorDescription = "ADVANCED_LABOR_OPTIONS_BIGGER_THAN_UNDISPATCHING_POST_COMPLETION_IS_NOT_ENABLED" } });
                }
                else if (!tech.Arrived)
                {
                    CheckRights(new[] { new NeededRight { RtFeature = RTFeatures.AdvancedLaborOptions, Right = "UndispatchPreArrival", ExpectedValue = "1", ErrorDescription = "ADVANCED_LABOR_OPTIONS_BIGGER_THAN_UNDISPATCHING_PRE_ARRIVAL_IS_NOT_ENABLED" } });
                }
                else
                {
                    throw new HttpResponseException(new HttpResponseMessage { StatusCode = HttpStatusCode.Forbidden, ReasonPhrase = "INCOMPATIBLE_STATUS", Content = new StringContent("CANNOT_UNDISPATCH_ARRIVED_CALL") });
                }

                new SBL_Call().UnDispatch(id, laborid, Globals.Environment.AgentID, Globals.Environment.TranslateToSQLServer(date.ToLocalTime()), false);
                return Get(id);
            }
            catch (HttpResponseException)
            {
                throw;
            }
            catch (ApplicationException apex)
            {
                throw new HttpResponseException(new HttpResponseMessage { StatusCode = HttpStatusCode.Forbidden, ReasonPhrase = "APPLICATION_ERROR", Content = new StringContent(apex.Message) });
            }
            catch (Exception ex)
            {
                throw new HttpResponseException(new HttpResponseMessage { StatusCode = HttpStatusCode.InternalServerError, ReasonPhrase = "ERROR", Content = new StringContent(ex.Message) });
            }
        }

        /// <summary>
        /// Emails the call summary to one address. Mail must be enabled in configuration and the
        /// address must pass Validation.ValidateEmailAddress; either failure answers 500 with a
        /// reason phrase. SBL_Utils.SendServiceCallSummary receives the CompletionOptions
        /// SQLProcedure option and the application root from Server.MapPath("~"). No editability or
        /// status check is made here.
        /// </summary>
        [HttpPost]
        public void SendServiceCallSummary(int id, [FromBody] string summaryEmail)
        {
            try
            {
                if (!Globals.Configuration.EmailSettings.Enabled)
                {
                    throw new HttpResponseException(new HttpResponseMessage { StatusCode = HttpStatusCode.InternalServerError, ReasonPhrase = "CONFIGURATION_ERROR", Content = new StringContent("SERVER_EMAIL_SETTINGS_ARE_NOT_CONFIGURED_PROPERLY") });
                }
                if (!Validation.ValidateEmailAddress(summaryEmail))
                {
                    throw new HttpResponseException(new HttpResponseMessage { StatusCode = HttpStatusCode.InternalServerError, ReasonPhrase = "INPUT_ERROR", Content = new StringContent("SPECIFIED_EMAIL_ADDRESS_IS_NOT_VALID") });
                }

                SBL_Utils.SendServiceCallSummary(Globals.Configuration.GetOption(RTFeatures.CompletionOptions, "SQLProcedure"), id, summaryEmail, HttpContext.Current.Server.MapPath("~"));
            }
            catch (HttpResponseException)
            {
                throw;
            }
            catch (ApplicationException apex)
            {
                throw new HttpResponseException(new HttpResponseMessage { StatusCode = HttpStatusCode.Forbidden, ReasonPhrase = "APPLICATION_ERROR", Content = new StringContent(apex.Message) });
            }
            catch (Exception)
            {
                throw new HttpResponseException(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Dry run of the completion checks. For a call the agent is primary on, in status D, S or
        /// P, it returns the errors and warnings from CheckStateForComplete as arrays and changes
        /// nothing. Complete runs the same check but reports only the first error.
        /// </summary>
        [HttpGet]
        public object CheckCloseStatus(int id)
        {
            try
            {
                if (!IsCallEditable(id, true, "DSP"))
                {
                    throw new HttpResponseException(new HttpResponseMessage { StatusCode = HttpStatusCode.Forbidden, ReasonPhrase = "NOT_EDITABLE", Content = new StringContent("CALL_IS_NOT_EDITABLE") });
                }

                List<string> errors, warnings;
                new SBL_Call().CheckStateForComplete(id, out errors, out warnings);
                return new { errors = errors.ToArray(), warnings = warnings.ToArray() };
            }
            catch (HttpResponseException)
            {
                throw;
            }
            catch (ApplicationException apex)
            {
                throw new HttpResponseException(new HttpResponseMessage { StatusCode = HttpStatusCode.Forbidden, ReasonPhrase = "APPLICATION_ERROR", Content = new StringContent(apex.Message) });
            }
            catch (Exception)
            {
                throw new HttpResponseException(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// completeInfo.Mode selects the work: "historical" only produces and distributes a summary
        /// and changes no call state, "inc" reschedules the call as incomplete, and any other value
        /// marks it OkToInvoice. Summary generation, attaching and emailing do not throw on
        /// failure. They add a GenerateSummary, AttachToCall or SendSummaryToCustomer entry to the
        /// result and return early, before the call is completed. The client proceeds by resending
        /// with those keys in ErrorsToSkip.
        /// </summary>
        [HttpPost]
        public Dictionary<string, object> Complete(int id, CompleteInfo completeInfo)
        {
            try
            {
                Dictionary<string, object> result = new Dictionary<string, object>();
                bool historical = completeInfo.Mode == "historical";
                List<string> errors, warnings;
                SBL_Call CallBL = new SBL_Call();

                if (!historical)
                {
                    if (!IsCallEditable(id, true, "DSP"))
                    {
                        throw new HttpResponseException(new HttpResponseMessage { StatusCode = HttpStatusCode.Forbidden, ReasonPhrase = "NOT_EDITABLE", Content = new StringContent("CALL_IS_NOT_EDITABLE") });
                    }

                    // Signature is required when SignatureImage is null and the RequestSignature
                    // option is "required"; that adds one more error. Only errors[0] goes into the
                    // 409 body.
                    CallBL.CheckStateForComplete(id, out errors, out warnings);
                    if (completeInfo.SignatureImage == null && Globals.Configuration.GetOption(RTFeatures.CompletionOptions, "RequestSignature") == "required")
                    {
                        errors.Add("A_SIGNATURE_IS_REQUIRED");
                    }
                    if (errors.Count > 0)
                    {
                        throw new HttpResponseException(new HttpResponseMessage { StatusCode = HttpStatusCode.Conflict, ReasonPhrase = "INVALID_STATE", Content = new StringContent(errors[0]) });
                    }
                }
                else if (!SBL_Call.CallIsEligible(id))
                {
                    throw new HttpResponseException(HttpStatusCode.NotFound);
                }

                // Attaching needs the SaveSummaryAsAttachment option set to "1" and a non-blank
                // signature image, so an unsigned completion is never saved as an attachment.
                bool attachSummary = Globals.Configuration.GetOption(RTFeatures.CompletionOptions, "SaveSummaryAsAttachment") == "1" && !string.IsNullOrWhiteSpace(completeInfo.SignatureImage);
                string sendSummaryToCustomer = Globals.Configuration.GetOption(RTFeatures.CompletionOptions, "SendSummaryToCustomer");
                // When sending to customers is disabled, the requested addresses are dropped
                // without error in live modes. A historical request instead goes to
                // ThrowInsufficientRightsException, which is given the actual option value.
                if (sendSummaryToCustomer != "1")
                {
                    completeInfo.AddressesToEmail.Clear();
                    if (historical)
                    {
                        ThrowInsufficientRightsException(new[] { new NeededRight { RtFeature = RTFeatures.CompletionOptions, Right = "SendSummaryToCustomer", ErrorDescription = "SEND_SUMMARY_TO_CUSTOMER_IS_NOT_ENABLED", ExpectedValue = "1", ActualValue = sendSummaryToCustomer } });
                    }
                }

                AttachmentFileSettings attachmentSettings = SBL_Utils.GetAttachmentFileSettings();

                // GenerateSummary in ErrorsToSkip bypasses the whole summary block, email and
                // attachment included. Otherwise the block runs only when there is at least one
                // address or the summary is to be attached.
                if (!completeInfo.ErrorsToSkip.Contains("GenerateSummary") && (completeInfo.AddressesToEmail.Count > 0 || attachSummary))
                {
                    string callNumber = "";
                    MemoryStream summary = new MemoryStream();
                    prirorel.RemoteTechObj.Attachment existingSummary = null;

                    try
                    {
                        // For historical calls, reuse the most recent summary already attached to the call
                        if (historical)
                        {
                            Call historicalCall;
                            // The id goes straight to LoadCallDetails, without the sign handling
                            // that LoadCall applies.
                            CallBL.LoadCallDetails(id, out historicalCall);
                            callNumber = historicalCall.CallNumber;

                            // Selects the newest existing summary. The pattern matches
                            // "<CallNumber>.pdf" or "<CallNumber> (n).pdf" ignoring case, allows
                            // whitespace before the extension and captures n. An unnumbered file
                            // is taken only while no numbered one has been seen, and a numbered
                            // one replaces the choice when n is higher. For C100.pdf, C100 (2).pdf
                            // and C100(1).pdf in that order the choice is C100.pdf, then copy 2,
                            // and copy 1 is skipped.
                            int highestCopy = -1;
                            string pattern = string.Format("^{0}\\s*\\.pdf$|^{0}\\s*\\((\\d+)\\)\\s*\\.pdf$", historicalCall.CallNumber);
                            foreach (prirorel.RemoteTechObj.Attachment attachment in historicalCall.Attachments)
                            {
                                Match match = Regex.Match(attachment.FileName, pattern, RegexOptions.IgnoreCase);
                                if (match.Success)
                                {
                                    if (string.IsNullOrWhiteSpace(match.Groups[1].Value) && highestCopy == -1)
                                    {
                                        existingSummary = attachment;
                                    }
                                    else
                                    {
                                        int copy;
                                        if (!string.IsNullOrWhiteSpace(match.Groups[1].Value) && int.TryParse(match.Groups[1].Value, out copy) && copy > highestCopy)
                                        {
                                            highestCopy = copy;
                                            existingSummary = attachment;
                                        }
                                    }
                                }
                            }

                            if (existingSummary != null)
                            {
                                using (Stream file = File.OpenRead(existingSummary.FullPath))
                                {
                                    file.CopyTo(summary);
                                }
                                // The position is reset after copying so that the mail attachment
                                // reads the PDF from its start.
                                summary.Position = 0;
                            }
                        }

                        // Live completions always come here, and so do historical calls with no
                        // matching attachment. The signature time is converted to local time and
                        // formatted with "g", short date and short time, in the user's culture.
                        if (existingSummary == null)
                        {
                            string procedure = Globals.Configuration.GetOption(RTFeatures.CompletionOptions, "SQLProcedure");
                            string signatureTime = completeInfo.SignatureTime.ToLocalTime().ToString("g", Globals.Environment.UserCulture);
                            // GetSummaryPdf returns the call number used for the file name,
                            // subject and body. It replaces summary through its out parameter, so
                            // the MemoryStream created above is dropped in this branch.
                            callNumber = SBL_Utils.GetSummaryPdf(procedure, id, HttpContext.Current.Server.MapPath("~"), out summary, completeInfo.SignatureImage, completeInfo.SignatureName, signatureTime);

                            // These checks run before any mail is sent. A summary larger than
                            // MaxSize or a missing attachment directory reports AttachToCall and
                            // stops unless that key is skipped; if skipped, completion continues
                            // without attaching. Reused historical summaries are not checked here.
                            if (attachSummary && (summary.Length > attachmentSettings.MaxSize || !Directory.Exists(attachmentSettings.Path)))
                            {
                                string attachError = summary.Length > attachmentSettings.MaxSize ? "THE_SUMMARY_ATTACHMENT_EXCEEDS_MAX_FILE_SIZE" : string.Format(Strings.CANNOT_FIND_ATTACHMENT_PATH, attachmentSettings.Path);
                                result.Add("AttachToCall", attachError);
                                if (!completeInfo.ErrorsToSkip.Contains("AttachToCall"))
                                {
                                    return result;
                                }
                                attachSummary = false;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // There is no skip test here. The client gets past this stage by resending
                        // with GenerateSummary in ErrorsToSkip, which bypasses the whole block
                        // above.
                        result.Add("GenerateSummary", "THE_CALL_SUMMARY_COULD_NOT_BE_GENERATED");
                        return result;
                    }

                    if (completeInfo.AddressesToEmail.Count > 0)
                    {
                        List<string> bccAddresses = new List<string>();
                        string configuredBcc = Globals.Configuration.GetOption(RTFeatures.CompletionOptions, "SummaryBccAddresses");
                        if (!string.IsNullOrWhiteSpace(configuredBcc))
                        {
                            // Configured BCC addresses are split on commas and semicolons with
                            // empty entries dropped. Surrounding spaces are kept, since nothing
                            // trims them.
                            bccAddresses.AddRange(configuredBcc.Split(new[] { ",", ";" }, StringSplitOptions.RemoveEmptyEntries));
                        }

                        // The [@CallNumber] token in the configured subject and body is replaced
                        // with the call number taken from the summary step.
                        string subject = Globals.Configuration.GetOption(RTFeatures.CompletionOptions, "Subject").Replace("[@CallNumber]", callNumber);
                        string body = Globals.Configuration.GetOption(RTFeatures.CompletionOptions, "Body").Replace("[@CallNumber]", callNumber);
                        System.Net.Mail.Attachment mailAttachment = new System.Net.Mail.Attachment(summary, callNumber + ".pdf", "application/pdf");

                        try
                        {
                            // Distinct uses the default case-sensitive string comparison, so two
                            // addresses that differ only in case are both kept. The event history
                            // line lists the same deduplicated addresses.
                            SBL_Utils.SendEmailMessage(completeInfo.AddressesToEmail.Distinct(), subject, body, new[] { mailAttachment }, null, bccAddresses.Distinct());
                            CallBL.CallEventHistoryRecord(id, CallEventHistoryEntryTypes.SEND_EMAIL, string.Format(Strings.EMAILED_SUMMARY_TO, string.Join(", ", completeInfo.AddressesToEmail.Distinct())));
                        }
                        catch (Exception)
                        {
                            // With one recipient the error names the address; otherwise it is
                            // generic. When a send failure is skipped, attaching is cancelled too,
                            // so this request neither emails nor attaches the summary.
                            result.Add("SendSummaryToCustomer", completeInfo.AddressesToEmail.Count == 1 ? string.Format(Strings.THE_SUMMARY_COULD_NOT_BE_SENT_TO, completeInfo.AddressesToEmail[0]) : "THE_SUMMARY_COULD_NOT_BE_SENT_TO_THE_REQUESTED_EMAIL_ADDRESSES");
                            if (!completeInfo.ErrorsToSkip.Contains("SendSummaryToCustomer"))
                            {
                                return result;
                            }
                            attachSummary = false;
                        }
                    }

                    if (attachSummary)
                    {
                        try
                        {
                            string fileName = callNumber + ".pdf";
                            // The stored attachment gets a unique name from
                            // GetUniqueAttachmentName, while the email used the plain
                            // callNumber.pdf name.
                            prirorel.RemoteTechObj.Attachment summaryAttachment = new prirorel.RemoteTechObj.Attachment
                            {
                                LinkID = id,
                                LinkTypeID = (int)LinkTypes.ServiceCalls,
                                FileSize = summary.Length,
                                MimeType = "application/pdf",
                                DirectoryPath = attachmentSettings.Path,
                                FileName = SBL_Utils.GetUniqueAttachmentName(id, fileName, LinkTypes.ServiceCalls)
                            };

                            // The database insert and the file write share one named transaction,
                            // so an exception during the write rolls back the attachment record.
                            DG.DB.Connection.BeginTrans("attachSummaryToCall");
                            SBL_Utils.AddAttachment(summaryAttachment);
                            FileStream file = File.OpenWrite(summaryAttachment.FullPath);
                            summary.WriteTo(file);
                            file.Flush();
                            file.Close();
                            // The summary stream is closed here, after its last use.
                            summary.Flush();
                            summary.Close();
                            DG.DB.Connection.CommitTrans("attachSummaryToCall");
                        }
                        catch (Exception)
                        {
                            // Historical mode does not report attach failures to the client: it
                            // logs COMPLETION_ERROR_SKIPPED in the call history and carries on.
                            // Live mode reports AttachToCall and stops unless that key is skipped.
                            DG.DB.Connection.RollbackTrans("attachSummaryToCall");
                            if (historical)
                            {
                                CallBL.CallEventHistoryRecord(id, CallEventHistoryEntryTypes.COMPLETION_ERROR_SKIPPED, Strings.SKIPPING_COMPLETION_ERRORS_ATTACH_TO_CALL);
                            }
                            else
                            {
                                result.Add("AttachToCall", "THE_SUMMARY_COULD_NOT_BE_ATTACHED_TO_THE_CALL");
                                if (!completeInfo.ErrorsToSkip.Contains("AttachToCall"))
                                {
                                    return result;
                                }
                            }
                        }
                    }
                }

                if (!historical)
                {
                    // Every entry in ErrorsToSkip is logged in the call's event history before the
                    // status change, including GenerateSummary and any other string the client
                    // sent.
                    foreach (string skippedError in completeInfo.ErrorsToSkip)
                    {
                        CallBL.CallEventHistoryRecord(id, CallEventHistoryEntryTypes.COMPLETION_ERROR_SKIPPED, string.Format(Strings.SKIPPING_COMPLETION_ERROR, skippedError));
                    }

                    // "inc" reschedules with the incomplete code, the remarks (null becomes empty)
                    // and the materials; any other live mode marks the call OkToInvoice.
                    if (completeInfo.Mode == "inc")
                    {
                        CallBL.Reschedule(id, completeInfo.IncompleteCodeID, completeInfo.IncompleteRemarks ?? "", completeInfo.IncompleteMaterials);
                    }
                    else
                    {
                        CallBL.OkToInvoice(id);
                    }
                }

                // The result may already hold skipped-error entries next to "Call", so the client
                // can show what was bypassed.
                result.Add("Call", Get(id));
                return result;
            }
            catch (HttpResponseException)
            {
                throw;
            }
            catch (ApplicationException apex)
            {
                throw new HttpResponseException(new HttpResponseMessage { StatusCode = HttpStatusCode.Forbidden, ReasonPhrase = "APPLICATION_ERROR", Content = new StringContent(apex.Message) });
            }
            catch (Exception)
            {
                throw new HttpResponseException(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Creates a call for the current agent and returns only its id. AllowCallCreate is always
        /// required. AllowUnknownEquipment is also required when both EquipmentID and ItemID are 0,
        /// which leaves only the free-text equipment fields.
        /// </summary>
        [HttpPost]
        public int NewCall(Call newCall)
        {
            try
            {
                SBL_Call CallBL = new SBL_Call();

                List<NeededRight> rights = new List<NeededRight>();
                rights.Add(new NeededRight { RtFeature = RTFeatures.AllowCallCreate, Right = "Enabled", ExpectedValue = "1", ErrorDescription = "ALLOW_CALL_CREATE_IS_NOT_ENABLED" });
                if (newCall.EquipmentID == 0 && newCall.ItemID == 0)
                {
                    rights.Add(new NeededRight { RtFeature = RTFeatures.AllowUnknownEquipment, Right = "Enabled", ExpectedValue = "1", ErrorDescription = "ALLOW_UNKNOWN_EQUIPMENT_IS_NOT_ENABLED" });
                }

                CheckRights(rights);

                // If equipment was passed, clear out local equipment fields so that they are not used
                if (newCall.EquipmentID != 0)
                {
                    newCall.LocationID = 0;
                    newCall.ItemID = 0;
                    newCall.EquipmentItemDescription = "";
                    newCall.ModelNumber = "";
                    newCall.SerialNumber = "";
                    newCall.CreateEquipment = false;
                }
                // Or if local equipment was passed, clear out equipment fields so that they are not used
                else if (newCall.ItemID != 0)
                {
                    newCall.EquipmentItemDescription = "";
                    newCall.ModelNumber = "";
                    newCall.SerialNumber = "";
                    newCall.CreateEquipment = false;
                }

                // The call date is converted as on the other write paths, and the technician is
                // always the current agent rather than any value in the body.
                int callId = CallBL.NewCall(Globals.Environment.TranslateToSQLServer(newCall.CallDate.ToLocalTime()), newCall.EquipmentID, newCall.Caller, newCall.Description, newCall.LocationID, newCall.EquipmentItemDescription, newCall.ModelNumber, newCall.SerialNumber, newCall.CallTypeID, Globals.Environment.AgentID, newCall.ItemID, newCall.CreateEquipment);

                // The new call is reloaded through Get, including its eligibility check, so that
                // the CREATE text message is built from the stored record.
                Call createdCall = Get(callId);
                SBL_Call.SendTextMessage(createdCall, CallEventHistoryEntryTypes.CREATE);

                return createdCall.CallID;
            }
            catch (HttpResponseException)
            {
                throw;
            }
            catch (ApplicationException apex)
            {
                throw new HttpResponseException(new HttpResponseMessage { StatusCode = System.Net.HttpStatusCode.Forbidden, ReasonPhrase = "APPLICATION_ERROR", Content = new StringContent(apex.Message) });
            }
            catch (Exception)
            {
                throw new HttpResponseException(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Updates the entity data of a call the agent is primary on. Unlike the field updates
        /// above, editability is checked before rights, so a non-editable call answers
        /// CALL_IS_NOT_EDITABLE even when the feature is off. The whole inCall object is passed to
        /// SBL_Call.UpdateEntity.
        /// </summary>
        [HttpPost]
        public Call UpdateEntity(int id, Call inCall)
        {
            try
            {
                SBL_Call CallBL = new SBL_Call();

                if (!IsCallEditable(id, true, "DSP"))
                {
                    throw new HttpResponseException(new HttpResponseMessage { StatusCode = HttpStatusCode.Forbidden, ReasonPhrase = "CALL_IS_NOT_EDITABLE", Content = new StringContent("CALL_IS_NOT_EDITABLE") });
                }

                List<NeededRight> rights = new List<NeededRight>();
                rights.Add(new NeededRight { RtFeature = RTFeatures.AllowEquipmentReplace, Right = "Enabled", ExpectedValue = "1", ErrorDescription = "ALLOW_EQUIPMENT_REPLACE_IS_NOT_ENABLED" });
                if (inCall.EquipmentID == 0 && inCall.ItemID == 0)
                {
                    rights.Add(new NeededRight { RtFeature = RTFeatures.AllowUnknownEquipment, Right = "Enabled", ExpectedValue = "1", ErrorDescription = "ALLOW_UNKNOWN_EQUIPMENT_IS_NOT_ENABLED" });
                }

                CheckRights(rights);

                CallBL.UpdateEntity(id, inCall);
                return Get(id);
            }
            catch (HttpResponseException)
            {
                throw;
            }
            catch (ApplicationException apex)
            {
                throw new HttpResponseException(new HttpResponseMessage { StatusCode = HttpStatusCode.Forbidden, ReasonPhrase = "APPLICATION_ERROR", Content = new StringContent(apex.Message) });
            }
            catch (Exception)
            {
                throw new HttpResponseException(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Delegates entirely to SBL_Call.CheckInCall, with no rights, role or status test in this
        /// controller. ApplicationException becomes 403 with its message, and anything else 500.
        /// </summary>
        [HttpPost]
        public void CheckIn(int id)
        {
            try
            {
                SBL_Call.CheckInCall(id);
            }
            catch (ApplicationException apex)
            {
                throw new HttpResponseException(new HttpResponseMessage { StatusCode = HttpStatusCode.Forbidden, ReasonPhrase = "APPLICATION_ERROR", Content = new StringContent(apex.Message) });
            }
            catch (Exception)
            {
                throw new HttpResponseException(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Shared gate for write actions. It returns false for any non-positive id, so historical
        /// calls are never editable. Because &amp;&amp; binds tighter than ||, the primary
        /// technician always passes the role test and assistants pass only when primaryOnly is
        /// false. Next the status must match statusFilter, and CallIsEditableByOrder decides last.
        /// Example: an assistant with primaryOnly true on a status D call gets false, and the order
        /// check never runs.
        /// </summary>
        private bool IsCallEditable(int id, bool primaryOnly = false, string statusFilter = "DSP")
        {
            if (id > 0)
            {
                SBL_Call CallBL = new SBL_Call();
                Call call = null;
                CallBL.LoadCallHeader(id, out call);

                if (call.TechnicianID == Globals.Environment.AgentID || !primaryOnly && call.Assistants.Any(x => x.ID == Globals.Environment.AgentID))
                {
                    // statusFilter is a string of status letters matched by substring search, e.g.
                    // "DSP".IndexOf("S") is 1; passing "P" alone limits the test to one status.
                    if (statusFilter.IndexOf(call.Status) >= 0)
                    {
                        return SBL_Call.CallIsEditableByOrder(id);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Evaluates every right before failing, so the response lists all missing rights at once.
        /// Each NeededRight is changed in place: ActualValue receives the configured option and is
        /// handed on with the missing rights. The comparison is exact ordinal string equality, so "
        /// 1" or "true" does not satisfy an expected "1".
        /// </summary>
        private void CheckRights(IEnumerable<NeededRight> rights)
        {
            List<NeededRight> missingRights = new List<NeededRight>();

            foreach (NeededRight right in rights)
            {
                right.ActualValue = Globals.Configuration.GetOption(right.RtFeature, right.Right);
                if (right.ActualValue != right.ExpectedValue)
                {
                    missingRights.Add(right);
                }
            }

            if (missingRights.Count > 0)
            {
                ThrowInsufficientRightsException(missingRights);
            }
        }

        /// <summary>
        /// Request body for Dispatch and Arrive. Time is converted with ToLocalTime before storage,
        /// and Odometer is written only when it has a value.
        /// </summary>
        public class TimeAndOdometer
        {
            public DateTime Time { get; set; }
            public double? Odometer { get; set; }
        }

        /// <summary>
        /// Request body for UpdateOdometers. Either reading may be null, and UpdateOdometers skips
        /// the write for a null one.
        /// </summary>
        public class OdometerEntries
        {
            public double? OdometerStart { get; set; }
            public double? OdometerEnd { get; set; }
        }
    }
}
