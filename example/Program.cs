/*
 * Runs one refresh from the command line: args[0] is the service address and args[1] and args[2]
 * are the company and table ids. It prints the connection test and every result field.
 */
using System;

namespace FI.ZALVITRA.DataService
{
    public class Program
    {
        public static void Main(string[] args)
        {
            ZALVITRADataServiceProvider provider = new ZALVITRADataServiceProvider(args[0]);
            Console.WriteLine("TestConnection: " + provider.TestConnection());
            // The optional fourth argument is matched case-insensitively, and a missing one means
            // no forced refresh.
            bool force = args.Length > 3 && string.Compare(args[3], "force", true) == 0;
            DataTableQueryResult result = provider.RefreshDataTable(args[1], args[2], force);
            Console.WriteLine("ResultTableName: " + result.ResultTableName);
            Console.WriteLine("LastRefreshTime_Utc: " + result.LastRefreshTime_Utc);
            Console.WriteLine("ErrorMessage: " + result.ErrorMessage);
            Console.WriteLine("ErrorDetail: " + result.ErrorDetail);
        }
    }
}
