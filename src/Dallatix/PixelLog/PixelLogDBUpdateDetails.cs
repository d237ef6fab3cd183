/*
 * Holds a static, mutable list of SQL update script names for the PixelLog database; the
 * constructor does nothing.
 */
using System.Collections.Generic;

namespace Dallatix.PixelLog
{
    public class PixelLogDBUpdateDetails
    {

        public static List<string> PLLogDBUpdateSQLFileNameList = new List<string>() {
            "update_from_0_to_1.sql"
        };

        public PixelLogDBUpdateDetails()
        {
            
        }
    }
}
