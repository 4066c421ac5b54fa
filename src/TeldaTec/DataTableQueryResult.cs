/*
 * Holds one parsed refresh reply: error message and detail, table name and refresh time.
 */
using System;

namespace FI.ZALVITRA.DataService
{
    public class DataTableQueryResult
    {
        public Nullable<DateTime> LastRefreshTime_Utc;
        public string ErrorMessage = string.Empty;
        public string ErrorDetail = string.Empty;
        public string ResultTableName = string.Empty;
    }
}
