/*
 * Gathers the client-side settings for the current agent into one response: time zone offsets,
 * feature switches, the hold codes it may set or release, call-list colours, reassignable queues,
 * bins, the default delivery method, barcode options and per-feature settings. Values are read
 * from the global environment and configuration objects and the business-layer classes, mostly
 * keyed by Globals.Environment.AgentID. They are placed into a string-keyed dictionary that Web
 * API serialises. A second action returns the agent's technician status. A failure inside either
 * action becomes a bare 500.
 */
using prirorel.RemoteTechObj;
using prirorel.ServerBLObjects;
using Globals;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;

namespace RT.UI.Controllers
{
    public class ConfigurationController : RtApiController
    {
        [ActionName("DefaultAction")]
        public object Get()
        {
            try
            {
                var fullFeatureMap = Globals.Configuration.LoadAllFeatureOptions(Globals.Environment.AgentID);
                SBL_Call sblCall = new SBL_Call();
                // Keys are the names the client reads; the over-allocation setting is sent as its
                // ToString text rather than as its raw value.
                Dictionary<string, object> result = new Dictionary<string, object>
                {
                    { "AgentID", Globals.Environment.AgentID },
                    { "ServerTZOffset", Globals.Environment.ServerTZOffset },
                    { "ClientTZOffset", Globals.Environment.ClientTZOffset },
                    { "EnableMeters", Globals.Configuration.EnableMeters },
                    { "EnableHelpDesk", Globals.Configuration.EnableHelpDesk },
                    { "EautoOverAllocationSetting",  Globals.Configuration.EaOverAllocationSetting.ToString() },
                    { "DefaultCallType", Constants.RTCallType},
                    { "ServiceableItemsEnabled", Globals.Configuration.AreServiceableItemsEnabled() },
                    { "MaxFileSize", SBL_Utils.GetAttachmentFileSettings().MaxSize }
                };
                List<eaHoldCodeType> allHoldCodes = sblCall.LoadOnHoldCodes();
                // A hold code goes into the assignable map when Settable is true and into the
                // releasable map when Releaseable is true, so one code can be in both or neither;
                // both maps are keyed by ID, and a repeated ID makes ToDictionary throw, giving
                // 500.
                var rtAssignable = allHoldCodes.Where(x => x.Settable).ToDictionary(x => x.ID, x => x);
                var rtReleasable = allHoldCodes.Where(x => x.Releaseable).ToDictionary(x => x.ID, x => x);
                result.Add("RtAssignableHoldCodes", rtAssignable);
                result.Add("RtReleasableHoldCodes", rtReleasable);

                Dictionary<string, string> billCodeColors = new Dictionary<string, string>();
                Dictionary<string, string> priorityColors = new Dictionary<string, string>();
                var colorMap = Globals.Configuration.CallListColorOverrides;
                // Override keys are split by prefix: key P3 with value FF0000 becomes
                // PriorityColors["3"] = "#FF0000", and BC12 becomes an entry under "12" in
                // BillCodeColors; keys with neither prefix are dropped.
                foreach (string key in colorMap.Keys)
                {
                    if (key.StartsWith("p", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // Prefix matching ignores case, and if two keys reduce to the same suffix,
                        // the second Add throws and the request ends in 500.
                        priorityColors.Add(key.Substring(1, key.Length - 1), "#" + colorMap[key]);
                    }
                    else if (key.StartsWith("bc", StringComparison.InvariantCultureIgnoreCase))
                    {
                        billCodeColors.Add(key.Substring(2, key.Length - 2), "#" + colorMap[key]);
                    }            
                }
                result.Add("PriorityColors", priorityColors);
                result.Add("BillCodeColors", billCodeColors);

                List<eaCodeType> pullableQueues;
                // Called once per mode, Pull then Push, with the same true argument; only the ID
                // of each returned record reaches the client.
                sblCall.GetReassignableTechs(out pullableQueues, true, Constants.ReassignmentMode.Pull);
                result.Add("PullableQueues", pullableQueues.Select(x => x.ID).ToArray());

                List<eaCodeType> pushableQueues;
                sblCall.GetReassignableTechs(out pushableQueues, true, Constants.ReassignmentMode.Push);
                result.Add("PushableQueues", pushableQueues.Select(x => x.ID).ToArray());

                int zoneID, binID;
                string zoneName, binNumber;
                // GetTechBin fills four separate out values, which are then regrouped into one
                // object with camel-case names for the client.
                SBL_Inventory.GetTechBin(Globals.Environment.AgentID, out zoneID, out zoneName, out binID, out binNumber);
                result.Add("DefaultBin", new { zoneID = zoneID, zoneName = zoneName, binID = binID, binNumber = binNumber });
                // Bins are keyed by BinID, so a duplicate BinID makes ToDictionary throw.
                result.Add("AvailableBins", SBL_Utils.getTechBins(Globals.Environment.AgentID, 0).ToDictionary(x => x.BinID, x => x));
            
                result.Add("DefaultDeliveryMethodId", sblCall.GetDefaultDeliveryMethodForTech(Globals.Environment.AgentID));

                // The barcode setting is chosen by the text of the request's User-Agent header.
                var barcodeSetting = Globals.Configuration.GetBarcodeSettingByUserAgent(Request.Headers.UserAgent.ToString());
                // The URL and placeholder keys are added only when a setting is found and enabled,
                // so clients must treat them as optional; BarcodeFormats below is added in every
                // case.
                if (barcodeSetting != null && barcodeSetting.Enabled)
                {
                    result.Add("BarcodeAppUrl", barcodeSetting.AppUrl);
                    result.Add("BarcodeResultPlaceholder", barcodeSetting.AppPlaceholder);                    
                }
               
                result.Add("BarcodeFormats", Globals.Configuration.GetBarcodeFormats().ToArray());
                result.Add("AutoInvoiceFromRTEnabled", Globals.Configuration.IsAutoInvoiceFromRTEnabled());
                result.Add("FaxTestEnabled", Globals.Configuration.IsFaxTestTaskEnabled());
                Dictionary<string, object> dynamicFeatureConfigurations = new Dictionary<string, object>();
                // Each feature becomes an entry keyed by its enum name that holds Name, an Enabled
                // flag and the remaining settings.
                foreach (Constants.RTFeatures feature in fullFeatureMap.Keys)
                {
                    Dictionary<string, string> singleFeatureMap = fullFeatureMap[feature];    
                    Dictionary<string, object> settings = new Dictionary<string, object>();
                    foreach (string setting in singleFeatureMap.Keys)
                    {
                        // The Enabled key is left out of Settings, compared ignoring case, because
                        // it is reported separately as a boolean.
                        if (!setting.Equals("Enabled", StringComparison.CurrentCultureIgnoreCase))
                        {
                            settings.Add(setting, singleFeatureMap[setting]);
                        }
                    }
                    // Enabled is true only when the stored value is exactly "1", so "0", "true" or
                    // an empty value give false; a map with no Enabled key throws on the indexer
                    // and ends in 500.
                    dynamicFeatureConfigurations.Add(feature.ToString(), new
                    { Name = feature.ToString(), Enabled = singleFeatureMap["Enabled"] == "1", Settings = settings });
                }
                result.Add("FeatureConfigurations", dynamicFeatureConfigurations);
                
                return result;
            }
            catch (HttpResponseException)
            {
                // Rethrown unchanged so any HttpResponseException keeps its own status instead of
                // becoming 500.
                throw;
            }
            catch (Exception)
            {
                throw new HttpResponseException(new HttpResponseMessage(HttpStatusCode.InternalServerError));
            }
        }

        /// <summary>
        /// Returns the technician status record for the current agent; any failure loading it
        /// becomes 500.
        /// </summary>
        [HttpGet]
        public Technician TechnicianInfo()
        {
            try
            {
                return SBL_Utils.getTechStatus(Globals.Environment.AgentID);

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
