/*
 * Calls a remote data service over WCF, picking a TCP or named-pipe binding from the address
 * scheme. Each public call builds a new channel factory from ServiceAddress and the current
 * timeout fields, creates one proxy, makes a single remote call and closes the factory.
 * RefreshDataTable parses the returned XML string into a DataTableQueryResult, while
 * TestConnection returns the remote boolean unchanged.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml;

namespace FI.ZALVITRA.DataService
{
    public class ZALVITRADataServiceProvider
    {
        public string ServiceAddress { get; set; }

        public ZALVITRADataServiceProvider(string serviceaddress)
        {
            ServiceAddress = serviceaddress;
            // A "net.tcp:" prefix in any letter case selects TCP, and every other address gets a
            // named pipe. The choice is made once here, so later changes to ServiceAddress do not
            // switch the transport.
            isnettcp = serviceaddress.StartsWith("net.tcp:", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Both transports get no security, the same timeouts and size limits, and maximal XML
        /// reader quotas.
        /// </summary>
        protected Binding GetBinding()
        {
            if (isnettcp)
            {
                NetTcpBinding ntcpb = new NetTcpBinding(SecurityMode.None);
                ntcpb.PortSharingEnabled = true;
                ntcpb.OpenTimeout = OpenTimeout;
                ntcpb.ReceiveTimeout = ReceiveTimeout;
                ntcpb.SendTimeout = SendTimeout;
                ntcpb.MaxBufferPoolSize = BUFFER_SIZE;
                ntcpb.MaxBufferSize = BUFFER_SIZE;
                ntcpb.MaxReceivedMessageSize = BUFFER_SIZE;
                ntcpb.ReaderQuotas = XmlDictionaryReaderQuotas.Max;

                
                return ntcpb;
            }
            else
            {
                NetNamedPipeBinding npb = new NetNamedPipeBinding(NetNamedPipeSecurityMode.None);
                npb.OpenTimeout = OpenTimeout;
                npb.SendTimeout = SendTimeout;
                npb.ReceiveTimeout = ReceiveTimeout;
                npb.MaxBufferPoolSize = BUFFER_SIZE;
                npb.MaxBufferSize = BUFFER_SIZE;
                npb.MaxReceivedMessageSize = BUFFER_SIZE;
                npb.ReaderQuotas = XmlDictionaryReaderQuotas.Max;
                return npb;
            }
        }
        private bool isnettcp = true;
        /// <summary>
        /// 20971520 bytes is 20 × 1024 × 1024, which caps buffers and received messages at 20 MiB.
        /// </summary>
        private const int BUFFER_SIZE = 20971520;

        /// <summary>
        /// Open waits 20 seconds, and send and receive wait 20 minutes. These values are read
        /// whenever a call builds its binding, so changes apply to later calls.
        /// </summary>
        public TimeSpan OpenTimeout = new TimeSpan(0, 0, 20);
        public TimeSpan SendTimeout = new TimeSpan(0, 20, 0);
        public TimeSpan ReceiveTimeout = new TimeSpan(0, 20, 0);

        private ChannelFactory<IFICDataService> GetChannelFactory()
        {
            EndpointAddress ea=new EndpointAddress(ServiceAddress);
            return new ChannelFactory<IFICDataService>(GetBinding(), ea);
        }

        public DataTableQueryResult RefreshDataTable(string companyid, string dtiid, bool forcerefresh)
        {
            ChannelFactory<IFICDataService> cfac = GetChannelFactory();
            IFICDataService proxy = cfac.CreateChannel();
            string xmlstring = proxy.RefreshDataTable(companyid, dtiid,forcerefresh);
            XmlDocument xd = new XmlDocument();
            // Stops the parser from resolving external DTDs and entities.
            xd.XmlResolver = null;
            xd.LoadXml(xmlstring);
            DataTableQueryResult ret = new DataTableQueryResult();
            // Only direct children of the root are read, with names matched ignoring case. Unknown
            // elements are skipped, and absent ones keep their defaults.
            foreach (XmlNode xn in xd.DocumentElement)
            {
                if (string.Compare(xn.Name, "ErrorMessage", true) == 0)
                {
                    ret.ErrorMessage = xn.InnerText;
                }
                else if (string.Compare(xn.Name, "ErrorDetail", true) == 0)
                {
                    ret.ErrorDetail = xn.InnerText;
                }
                else if (string.Compare(xn.Name, "TableName", true) == 0)
                {
                    ret.ResultTableName = xn.InnerText;
                }
                else if (string.Compare(xn.Name, "LastRefreshTime_Utc", true) == 0)
                {
                    // The date is parsed with the current culture, and text that is not a date
                    // throws FormatException.
                    ret.LastRefreshTime_Utc = Convert.ToDateTime(xn.InnerText);
                }
            }
            cfac.Close();
            return ret;
        }

        public bool TestConnection()
        {
            ChannelFactory<IFICDataService> cfac = GetChannelFactory();
            IFICDataService proxy = cfac.CreateChannel();
            bool ret = proxy.TestConnection();
            cfac.Close();
            return ret;
        }
    }
}
