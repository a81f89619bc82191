/*
 * Pairs a row type, UtilityTableEntry, with UtilityTable, a DataAccess subclass that holds a table
 * name and its rows in an untyped ArrayList.
 */
using System;
using System.Collections;

using RT.Localization;

namespace prirorel.RemoteTechObj
{
    public class UtilityTableEntry
    {
        public int ID;
        public string Name;
        public string Description;
        public bool TechBin;
        public bool Active;
        public bool AllowTechAssign;
        public bool AllowTechRelease;
        public int SortOrder;
    }

    public class UtilityTable : DataAccess
    {
        public string TableName;

        /// <summary>
        /// Starts empty and holds untyped objects, so readers must cast each entry.
        /// </summary>
        public ArrayList Rows = new ArrayList();

        public override void Load(int ID)
        {
            // Null is tested first so that Length is never read on a null name; a null or empty
            // name throws.
            if (null == TableName || 0 == TableName.Length)
            {
                throw new InvalidOperationException(Strings.NO_TABLE_NAME_WAS_SUPPLIED);
            }
        }

        public override void LoadList(out ArrayList List)
        {

            List = null;
            throw new NotImplementedException();
        }

        public override void Save()
        {
            throw new NotImplementedException();
        }
    }
}
