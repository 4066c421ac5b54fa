/*
 * WCF contract with two calls: refresh a data table, answered as XML text, or test connectivity.
 */
using System.ServiceModel;

namespace FI.ZALVITRA.DataService
{
    [ServiceContract(Namespace = "ZALVITRA_DATASVC")]
    public interface IFICDataService
    {
        [OperationContract]
        string RefreshDataTable(string companyid, string dtiid, bool forcerefresh);

        [OperationContract]
        bool TestConnection();
    }
}
