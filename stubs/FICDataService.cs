// Stand-in for the ZALVITRA FIC data service, which can't be had here: hosts IFICDataService on net.tcp.
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Xml.Linq;

namespace FI.ZALVITRA.DataService
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class FICDataService : IFICDataService
    {
        private Dictionary<string, DateTime> refreshtimes = new Dictionary<string, DateTime>();

        public string RefreshDataTable(string companyid, string dtiid, bool forcerefresh)
        {
            if (string.IsNullOrEmpty(companyid) || string.IsNullOrEmpty(dtiid))
            {
                return new XElement("Result", new XElement("ErrorMessage", "companyid and dtiid must not be empty"), new XElement("ErrorDetail", "companyid='" + companyid + "', dtiid='" + dtiid + "'")).ToString();
            }
            string tablename = "DT_" + companyid + "_" + dtiid;
            if (forcerefresh || !refreshtimes.ContainsKey(tablename))
            {
                refreshtimes[tablename] = DateTime.UtcNow;
            }
            return new XElement("Result", new XElement("TableName", tablename), new XElement("LastRefreshTime_Utc", refreshtimes[tablename].ToString("s"))).ToString();
        }

        public bool TestConnection()
        {
            return true;
        }

        public static void Main(string[] args)
        {
            string address = args.Length > 0 ? args[0] : "net.tcp://localhost:8731/FICDataService";
            ServiceHost host = new ServiceHost(new FICDataService());
            host.AddServiceEndpoint(typeof(IFICDataService), new NetTcpBinding(SecurityMode.None), address);
            host.Open();
            Console.WriteLine("FIC data service stand-in at " + address + "; press Enter to stop");
            Console.ReadLine();
            host.Close();
        }
    }
}
