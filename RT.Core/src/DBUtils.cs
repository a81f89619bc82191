/*
 * Declares DBUtils, an empty public class with no members.
 */
using RT.Localization;

namespace prirorel.RemoteTechObj
{
    public class DBUtils
    {
    }
}
