/*
 * Defines result holders for save and load calls, and an abstract base whose subclasses implement
 * Save, Load and LoadList. GetErrorString joins an exception's message and stack trace into one
 * string.
 */
using System;
using System.Collections;

namespace prirorel.RemoteTechObj
{
	public class SaveResult
	{
		public SaveCode code;
		public string ErrorMessage;
		public object AdditionalErrorData;

		/// <summary>
		/// Resets the result to Success, clearing any earlier error text and data.
		/// </summary>
		public void Succeeded()
		{
			code = SaveCode.Success;
			ErrorMessage = "";
			AdditionalErrorData = null;

		}
	}

	public class LoadResult
	{
		public LoadCode code;
		public string ErrorMessage;
		public object AdditionalErrorData;

		public void Succeeded()
		{
			code = LoadCode.Success;
			ErrorMessage = "";
			AdditionalErrorData = null;

		}
	}

	public abstract class DataAccess
	{
		public int TechnicianID;

		public abstract void Save();
		public abstract void Load(int ID);
		public abstract void LoadList(out ArrayList List);

		protected string GetErrorString(System.Exception exp)
		{
			return exp.Message + " " + exp.StackTrace;
		}
	}
}
