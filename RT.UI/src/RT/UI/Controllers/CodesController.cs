/*
 * Serves the lookup lists a client needs for call work (call types, delay, delivery, hold,
 * incomplete, problem and repair codes, technicians and territories) as arrays of code records
 * loaded from the server business-layer classes. Each category has a list action, and most also
 * have a by-id action under the same ActionName that calls its list action and searches the result
 * in memory. Where a list action takes an active-only flag, the by-id action passes false so
 * inactive entries can still be fetched by id. Unexpected exceptions become an empty 500 response,
 * while a 404 raised for an unknown id is rethrown untouched.
 */
using prirorel.RemoteTechObj;
using prirorel.ServerBLObjects;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;

namespace RT.UI.Controllers
{
    /// <summary>
    /// Holds no fields; each action builds a fresh business-layer object or calls a static loader
    /// per request, so this class keeps nothing between requests.
    /// </summary>
    public class CodesController : RtApiController
    {
        /// <summary>
        /// The route value that selects this controller.
        /// </summary>
        public const string Name = "Codes";

        #region Call Type
        /// <summary>
        /// Returns call types from the shared utility list; with activeOnly true (the default) only
        /// entries whose Active flag is set are kept, and with false every entry is returned.
        /// </summary>
        [ActionName("CallType")]
        public eaCodeType[] GetCallType(bool activeOnly = true)
        {
            try
            {
                ArrayList calltypes;
                // The loader fills an untyped ArrayList, so each element is cast to
                // UtilityTableEntry in the foreach below; an element of another type throws
                // InvalidCastException, which the catch turns into a 500.
                SBL_Utils.LoadCallTypeList(out calltypes);
                List<eaCodeType> calltypesRenvenorCodeTypeList = new List<eaCodeType>();
                foreach (UtilityTableEntry x in calltypes)
                {
                    // Example: with activeOnly true, an entry with Active false is skipped; with
                    // activeOnly false the right operand is true, so the condition passes for
                    // every entry.
                    if (x.Active || !activeOnly)
                    {
                        eaCodeType calltypeRenvenorCodeType = new eaCodeType();
                        calltypeRenvenorCodeType.ID = x.ID;
                        // The entry's Name becomes the Code of the returned record; ID and
                        // Description are copied as they are.
                        calltypeRenvenorCodeType.Code = x.Name;
                        calltypeRenvenorCodeType.Description = x.Description;
                        calltypesRenvenorCodeTypeList.Add(calltypeRenvenorCodeType);
                    }
                }
                return calltypesRenvenorCodeTypeList.ToArray();
            }
            catch (Exception)
            {
                // Loader and cast failures are not passed on to the client; the response is a bare
                // 500 with no body.
                throw new HttpResponseException(new HttpResponseMessage(HttpStatusCode.InternalServerError));
            }
        }

        /// <summary>
        /// Finds one call type by loading the full list with activeOnly false, so an inactive type
        /// with, say, ID 7 is still found; if two entries share an id, FirstOrDefault returns the
        /// first.
        /// </summary>
        [ActionName("CallType")]
        public eaCodeType GetCallType(int id)
        {
            try
            {
                eaCodeType result = GetCallType(false).FirstOrDefault(x => x.ID == id);

                // No match yields null from FirstOrDefault, which is reported as 404.
                if (result == null)
                {
                    throw new HttpResponseException(new HttpResponseMessage(HttpStatusCode.NotFound));
                }
                return result;
            }
            catch (HttpResponseException)
            {
                // Rethrowing here keeps the 404 above from reaching the general handler and
                // becoming a 500; the compiler also requires this catch to come before the
                // Exception catch.
                throw;
            }
            catch (Exception)
            {
                throw new HttpResponseException(new HttpResponseMessage(HttpStatusCode.InternalServerError));
            }
        }

        #endregion

        #region Delay

        /// <summary>
        /// Unlike call types, the active filter is not applied in this method; the flag is passed
        /// into LoadDelayCodes, which produces the filtered list itself.
        /// </summary>
        [ActionName("Delay")]
        public eaCodeType[] GetDelay(bool activeonly = true)
        {
            try
            {
                List<eaCodeType> delaycodes;
                SBL_Call sblCall = new SBL_Call();
                sblCall.LoadDelayCodes(out delaycodes, activeonly);
                // If the loader leaves delaycodes null, the ToArray call throws
                // NullReferenceException and the catch reports 500.
                return delaycodes.ToArray();
            }
            catch (Exception)
            {
                throw new HttpResponseException(new HttpResponseMessage(HttpStatusCode.InternalServerError));
            }
        }

        [ActionName("Delay")]
        public eaCodeType GetDelay(int id)
        {
            try
            {
                // Passes false so the id search also covers inactive delay codes.
                eaCodeType result = GetDelay(false).FirstOrDefault(x => x.ID == id);

                if (result == null)
                {
                    throw new HttpResponseException(new HttpResponseMessage(HttpStatusCode.NotFound));
                }
                return result;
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

        #endregion

        #region Delivery Method

        /// <summary>
        /// Delivery methods have no active-only flag; the list is returned exactly as
        /// LoadDeliveryMethods produces it.
        /// </summary>
        [ActionName("DeliveryMethod")]
        public eaCodeType[] GetDeliveryMethod()
        {
            try
            {
                List<eaCodeType> deliveryMethods;
                SBL_Call sblCall = new SBL_Call();
                sblCall.LoadDeliveryMethods(out deliveryMethods);
                return deliveryMethods.ToArray();
            }
            catch (Exception)
            {
                throw new HttpResponseException(new HttpResponseMessage(HttpStatusCode.InternalServerError));
            }
        }

        [ActionName("DeliveryMethod")]
        public eaCodeType GetDeliveryMethod(int id)
        {
            try
            {
                // The id search runs over the same unfiltered list the list action returns.
                eaCodeType result = GetDeliveryMethod().FirstOrDefault(x => x.ID == id);

                if (result == null)
                {
                    throw new HttpResponseException(new HttpResponseMessage(HttpStatusCode.NotFound));
                }

                return result;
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
        #endregion

        #region Hold Code

        /// <summary>
        /// Hold codes are returned as eaHoldCodeType records, which also carry the Settable and
        /// Releaseable flags read by the configuration endpoint.
        /// </summary>
        [ActionName("Hold")]
        public eaHoldCodeType[] GetHold()
        {
            try
            {
                return new SBL_Call().LoadOnHoldCodes().ToArray();
            }
            catch (Exception)
            {
                throw new HttpResponseException(new HttpResponseMessage(HttpStatusCode.InternalServerError));
            }
        }
        [ActionName("Hold")]
        public eaHoldCodeType GetHold(int id)
        {
            try
            {
                // No filtering is done on hold codes, so any code the loader returns can be
                // fetched by id.
                eaHoldCodeType result = GetHold().FirstOrDefault(x => x.ID == id);

                if (result == null)
                {
                    throw new HttpResponseException(new HttpResponseMessage(HttpStatusCode.NotFound));
                }
                return result;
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

        #endregion

        #region Incomplete
        /// <summary>
        /// Incomplete codes have a list action only; there is no by-id overload for this category.
        /// </summary>
        [ActionName("incomplete")]
        public eaCodeType[] GetIncomplete()
        {
            try
            {
                List<eaCodeType> list;
                SBL_Call sblCall = new SBL_Call();
                sblCall.LoadIncompleteCodes(out list);
                return list.ToArray();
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
        #endregion

        #region Problem Code

        /// <summary>
        /// Same shape as the call-type list, but the entries come from an SBL_Call instance's
        /// problem code list, and the active filter is applied here rather than in the loader.
        /// </summary>
        [ActionName("Problem")]
        public eaCodeType[] GetProblem(bool activeonly = true)
        {
            try
            {
                ArrayList problemcodes;
                SBL_Call sblCall = new SBL_Call();
                // Elements of the ArrayList are cast to UtilityTableEntry in the loop; a
                // mismatched element ends in a 500.
                sblCall.LoadProblemCodeList(out problemcodes);
                List<eaCodeType> problemCodesRenvenorCodeTypeList = new List<eaCodeType>();
                foreach (UtilityTableEntry x in problemcodes)
                {
                    // Kept when the entry is active or when activeonly is false, so false returns
                    // every problem code.
                    if (x.Active || !activeonly)
                    {
                        eaCodeType problemRenvenorCodeType = new eaCodeType();
                        problemRenvenorCodeType.ID = x.ID;
                        problemRenvenorCodeType.Code = x.Name;
                        problemRenvenorCodeType.Description = x.Description;
                        problemCodesRenvenorCodeTypeList.Add(problemRenvenorCodeType);
                    }
                }
                return problemCodesRenvenorCodeTypeList.ToArray();
            }
            catch (Exception)
            {
                throw new HttpResponseException(new HttpResponseMessage(HttpStatusCode.InternalServerError));
            }
        }

        [ActionName("Problem")]
        public eaCodeType GetProblem(int id)
        {
            try
            {
                // Searches the unfiltered list, so inactive problem codes are still found by id.
                eaCodeType result = GetProblem(false).FirstOrDefault(x => x.ID == id);

                if (result == null)
                {
                    throw new HttpResponseException(new HttpResponseMessage(HttpStatusCode.NotFound));
                }
                return result;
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

        #endregion

        #region Repair Code

        /// <summary>
        /// Repair codes follow the problem-code pattern: loaded as an ArrayList, filtered on Active
        /// unless activeonly is false, and mapped with Name as Code.
        /// </summary>
        [ActionName("Repair")]
        public eaCodeType[] GetRepair(bool activeonly = true)
        {
            try
            {
                ArrayList repaircodes;
                SBL_Call sblCall = new SBL_Call();
                sblCall.LoadRepairCodeList(out repaircodes);
                List<eaCodeType> repairCodesRenvenorCodeTypeList = new List<eaCodeType>();
                foreach (UtilityTableEntry x in repaircodes)
                {
                    if (x.Active || !activeonly)
                    {
                        eaCodeType repairRenvenorCodeType = new eaCodeType();
                        repairRenvenorCodeType.ID = x.ID;
                        repairRenvenorCodeType.Code = x.Name;
                        repairRenvenorCodeType.Description = x.Description;
                        repairCodesRenvenorCodeTypeList.Add(repairRenvenorCodeType);
                    }
                }
                return repairCodesRenvenorCodeTypeList.ToArray();
            }
            catch (Exception)
            {
                throw new HttpResponseException(new HttpResponseMessage(HttpStatusCode.InternalServerError));
            }
        }

        [ActionName("Repair")]
        public eaCodeType GetRepair(int id)
        {
            try
            {
                // False is passed so repair codes that are not active can still be resolved by id.
                eaCodeType result = GetRepair(false).FirstOrDefault(x => x.ID == id);

                if (result == null)
                {
                    throw new HttpResponseException(new HttpResponseMessage(HttpStatusCode.NotFound));
                }
                return result;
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

        #endregion

        #region Technician

        /// <summary>
        /// Technicians are returned in the same code record shape, with no active-only option.
        /// </summary>
        [ActionName("Technician")]
        public eaCodeType[] GetTechnician()
        {
            try
            {
                List<eaCodeType> techlist;
                SBL_Call sblCall = new SBL_Call();
                sblCall.LoadTechList(out techlist);
                return techlist.ToArray();
            }
            catch (Exception)
            {
                throw new HttpResponseException(new HttpResponseMessage(HttpStatusCode.InternalServerError));
            }
        }

        [ActionName("Technician")]
        public eaCodeType GetTechnician(int id)
        {
            try
            {
                // Searches every technician the loader returns; an unknown id gives 404.
                eaCodeType result = GetTechnician().FirstOrDefault(x => x.ID == id);

                if (result == null)
                {
                    throw new HttpResponseException(new HttpResponseMessage(HttpStatusCode.NotFound));
                }
                return result;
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

        #endregion

        #region Territory

        /// <summary>
        /// Territories also use the code record shape and come from LoadTerritoryList without
        /// filtering.
        /// </summary>
        [ActionName("Territory")]
        public eaCodeType[] GetTerritory()
        {
            try
            {
                List<eaCodeType> terrlist;
                SBL_Call sblCall = new SBL_Call();
                sblCall.LoadTerritoryList(out terrlist);
                return terrlist.ToArray();
            }
            catch (Exception)
            {
                throw new HttpResponseException(new HttpResponseMessage(HttpStatusCode.InternalServerError));
            }
        }

        [ActionName("Territory")]
        public eaCodeType GetTerritory(int id)
        {
            try
            {
                // The by-id lookup loads the whole territory list on every request and scans it in
                // memory.
                eaCodeType result = GetTerritory().FirstOrDefault(x => x.ID == id);

                if (result == null)
                {
                    throw new HttpResponseException(new HttpResponseMessage(HttpStatusCode.NotFound));
                }
                return result;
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

        #endregion

    }
}
