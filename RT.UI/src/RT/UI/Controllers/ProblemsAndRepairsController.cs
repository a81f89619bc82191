/*
 * Serves a service call's problem codes and repair codes, each with a get, an add and a remove
 * action. Both gets load through LoadProblemsAndRepairs for a live call, or the historical load
 * when callid is zero or less, and return an empty array in place of null. Each add or remove
 * calls SBL_Call and then returns the fresh list through the matching get. Writes on callid zero
 * or less change nothing and return an empty array with no eligibility check. Only the two add
 * actions map ApplicationException to 409; other failures become a bare 500, and an ineligible
 * call gives 404.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using prirorel.RemoteTechObj;
using prirorel.ServerBLObjects;

namespace RT.UI.Controllers
{
	public class ProblemsAndRepairsController : RtApiController
	{
		/// <summary>
		/// Problem codes for a call; a null list is returned as an empty array.
		/// </summary>
		public eaCodeType[] GetProblems(int callid)
		{
			try
			{
				// Eligibility is checked with callid as sent, before anything is loaded.
				if (SBL_Call.CallIsEligible(callid))
				{
					SBL_Call sbl = new SBL_Call();
					var call = new Call();

					if (callid > 0)
					{
						call.CallID = callid;
						sbl.LoadProblemsAndRepairs(ref call);
					}
					else
						sbl.LoadHistoricalCallDetails(Math.Abs(callid), out call);

					return (call.ProblemCodes==null ? new eaCodeType[]{} : call.ProblemCodes);
				}
				else
					throw new HttpResponseException(
						new HttpResponseMessage(HttpStatusCode.NotFound)
						{
							ReasonPhrase = "ITEM_NOT_FOUND",
							Content = new StringContent("CallId not found!")
						});
			}
			catch (HttpResponseException)
			{
				throw;
			}
			catch (System.Exception)
			{
				throw new HttpResponseException(new HttpResponseMessage(HttpStatusCode.InternalServerError));
			}
		}
		
		/// <summary>
		/// The problem id is read from the request body as a bare integer.
		/// </summary>
		public eaCodeType[] AddProblem(int callid, [FromBody] int problemid)
		{
			// Nothing is changed on a historical call (callid of zero or less); an empty array is
			// returned instead of the codes.
			if (callid > 0)
			{
				try
				{
					if (SBL_Call.CallIsEligible(callid))
					{
						// Same check as the line above, so the else branch below it is never
						// reached.
						if (SBL_Call.CallIsEligible(callid))
						{
							var call = new SBL_Call();
							call.AddProblem(callid, problemid);
						}
						else
						{
							throw new HttpResponseException(
								new HttpResponseMessage(HttpStatusCode.NotFound)
								{
									ReasonPhrase = "APPLICATION_ERROR",
									Content = new StringContent("Call is not assigned")
								});
						}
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
					// GetProblems checks eligibility again and maps its own failures, which pass
					// through the HttpResponseException handler below.
					return GetProblems(callid);
				}
				catch (HttpResponseException)
				{
					throw;
				}
				catch (System.ApplicationException e)
				{
					// Business errors from AddProblem reach the client as 409 with their message.
					throw new HttpResponseException(
						new HttpResponseMessage(HttpStatusCode.Conflict)
						{
							ReasonPhrase = "APPLICATION_ERROR",
							Content = new StringContent(e.Message)
						});
				}
				catch (System.Exception)
				{
					throw new HttpResponseException(new HttpResponseMessage(HttpStatusCode.InternalServerError));
				}
			}
			// E.g. callid -42 returns an empty array, not the codes of historical call 42.
			return new eaCodeType[]{};
		}

		#region Remove

		/// <summary>
		/// There is no ApplicationException handler here, so such errors from RemoveProblem become
		/// a bare 500, unlike in AddProblem.
		/// </summary>
		public eaCodeType[] RemoveProblem(int callid, [FromBody] int problemid)
		{
			if (callid > 0)
			{
				try
				{
					if (SBL_Call.CallIsEligible(callid))
					{
						var call = new SBL_Call();
						call.RemoveProblem(callid, problemid);

						return GetProblems(callid);
					}

					throw new HttpResponseException(
						new HttpResponseMessage(HttpStatusCode.NotFound)
						{
							ReasonPhrase = "ITEM_NOT_FOUND",
							Content = new StringContent("CallId not found!")
						});
				}
				catch (HttpResponseException)
				{
					throw;
				}
				catch (System.Exception)
				{
					throw new HttpResponseException(new HttpResponseMessage(HttpStatusCode.InternalServerError));
				}
			}
			return new eaCodeType[]{};
		}

		#endregion

		#region Repairs
		//Repairs
		public eaCodeType[] GetRepairs(int callid)
		{
			try
			{
				// Repair codes come from the same load as problem codes.
				SBL_Call sbl = new SBL_Call();
				var call = new Call();

				// The SBL_Call and Call are built before the check; an ineligible call throws 404
				// without using them.
				if (SBL_Call.CallIsEligible(callid))
				{
					if (callid > 0)
					{
						call.CallID = callid;
						sbl.LoadProblemsAndRepairs(ref call);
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

				// Repair codes fall back to an empty array when null, the same as problem codes.
				return (call.RepairCodes == null ? new eaCodeType[]{} : call.RepairCodes);
			}
			catch (HttpResponseException)
			{
				throw;
			}
			catch (System.Exception)
			{
				throw new HttpResponseException(new HttpResponseMessage(HttpStatusCode.InternalServerError));
			}
		}
		
		/// <summary>
		/// The repair id is read from the body; the result is the reloaded repair list, not only
		/// the added code.
		/// </summary>
		public eaCodeType[] AddRepair(int callid, [FromBody] int repairid)
		{
			if (callid > 0)
			{
				try
				{
					if (SBL_Call.CallIsEligible(callid))
					{
						var call = new SBL_Call();
						call.AddRepair(callid, repairid);
						return GetRepairs(callid);
					}
					throw new HttpResponseException(
						new HttpResponseMessage(HttpStatusCode.NotFound)
						{
							ReasonPhrase = "ITEM_NOT_FOUND",
							Content = new StringContent("CallId not found!")
						});
				}
				catch (HttpResponseException)
				{
					throw;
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
				catch (System.Exception)
				{
					throw new HttpResponseException(new HttpResponseMessage(HttpStatusCode.InternalServerError));
				}
			}
			return new eaCodeType[]{};
		}

		#region Remove

		/// <summary>
		/// Removing a code on a historical call is a no-op that returns an empty array.
		/// </summary>
		public eaCodeType[] RemoveRepair(int callid, [FromBody] int repairid)
		{
			if (callid > 0)
			{
				try
				{
					if (SBL_Call.CallIsEligible(callid))
					{
						var call = new SBL_Call();
						// Any failure here, including an ApplicationException, ends as a bare 500
						// through the catch below.
						call.RemoveRepair(callid, repairid);
						return GetRepairs(callid);
					}

					throw new HttpResponseException(
						new HttpResponseMessage(HttpStatusCode.NotFound)
						{
							ReasonPhrase = "ITEM_NOT_FOUND",
							Content = new StringContent("CallId not found!")
						});
				}
				catch (HttpResponseException)
				{
					throw;
				}
				catch (System.Exception)
				{
					throw new HttpResponseException(new HttpResponseMessage(HttpStatusCode.InternalServerError));
				}
			}
			return new eaCodeType[]{};
		}

		#endregion

		#endregion
	}
}
