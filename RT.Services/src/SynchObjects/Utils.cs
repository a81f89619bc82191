namespace prirorel.SynchObjects
{
    using System;
    using System.Collections;
    using System.Data.SqlTypes;
    using DG.DB;
    using DG.DB.Utils;
    using prirorel.RemoteTechObj;
    using RT.Localization;

    #region Utils
    //========================================================================
    public class Utils : DataAccess
    {
        #region Conversion Helper Methods

        //========================================================================

        /// <summary>
        /// Convert a NULL-able integer to AE style int value.  NULL becomes 0.
        /// </summary>
        /// <param name="o">The NULL-able integer to convert</param>
        /// <returns>The zero-ized equivalent object</returns>
        public static int NZInt(object o)
        {
            if (o == DBNull.Value)
                return 0;
            else
                return (int)o;
        }


        //========================================================================
        /// <summary>
        /// Convert a NULL-able string to AE style string value.  NULL becomes an empty string.
        /// </summary>
        /// <param name="o">The NULL-able string to convert</param>
        /// <returns>The MT equivalent object</returns>
        public static string NZString(object o)
        {
            if (o == DBNull.Value)
                return "";
            else
                return (string)o;
        }


        //========================================================================
        /// <summary>
        /// Convert a NULL-able boolean to AE style Boolean value.  NULL becomes false.
        /// </summary>
        /// <param name="o">The NULL-able bool to convert</param>
        /// <returns>The NZ'd equivalent bool</returns>
        public static bool NZBool(object o)
        {
            if (o == DBNull.Value)
                return false;
            else
                return (bool)o;
        }


        //========================================================================
        /// <summary>
        /// Convert a NULL-able datetime to AE style DateTime value.  NULL becomes the SQL minimum date.
        /// </summary>
        /// <param name="o">The NULL-able DateTime to convert</param>
        /// <returns>The NZ'd equivalent DateTime</returns>
        public static DateTime NZDateTime(object o)
        {
            if (o == DBNull.Value)
            {
                SqlDateTime dtm = System.Data.SqlTypes.SqlDateTime.MinValue;
                return dtm.Value;
            }
            else
                return (DateTime)o;
        }


        //========================================================================
        /// <summary>
        /// Convert a NULL-able double to AE style double value.  NULL becomes 0.
        /// </summary>
        /// <param name="o">The NULL-able double to convert</param>
        /// <returns>The NZ'd equivalent double</returns>
        public static double NZDouble(object o)
        {
            if (o == DBNull.Value)
                return 0;
            else
                return Convert.ToDouble(o);
        }


        #endregion


        //========================================================================
        public int GetAgentIDFromUser(string sUser)
        {
            try
            {
                SQLString str = new SQLString();
                str.Append("SELECT a.AgentID FROM SHAgents a WHERE UserID LIKE [@User]");
                str.addString("@User", sUser);
                return Connection.GetSingleDBValueInt(str.getSQLString());
            }
            catch (Exception)
            {
                throw new ApplicationException(Strings.THE_USER_NOT_CONFIGURED_IN_EMPLOYEES_IN_EAUTO_NEED_TO_CHOOSE_USER_FROM_EMPLOYEE_SCREEN_TO_MAP_USER_TO_EMPLOYEE);
            }
        }


        //========================================================================
        /// <summary>
        /// Rethrows ex with its original stack trace kept. It never returns.
        /// </summary>
        /// <param name="ex">The caught exception to throw again</param>
        public static void ReissueException(Exception ex)
        {
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex).Throw();
        }


        #region Base Class Overrides
        //========================================================================
        public override void Save()
        {
            throw new NotImplementedException();
        }


        public override void Load(int ID)
        {
            throw new NotImplementedException();
        }


        public override void LoadList(out ArrayList List)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
    #endregion

}
