/*
 * An xUnit class fixture opens one FICDataService host at a fixed net.tcp address for the whole
 * test class, and a ZALVITRADataServiceProvider is pointed at it. The tests check the connection
 * test, how success and error replies land in DataTableQueryResult, and which binding each address
 * scheme selects. BindingProvider only exposes GetBinding for that last check.
 */
using System;
using System.Net.NetworkInformation;
using System.ServiceModel;
using FI.ZALVITRA.DataService;
using Xunit;

public class ServiceHostFixture : IDisposable
{
    public const string ADDRESS = "net.tcp://localhost:8732/FICDataServiceTest";
    /// <summary>
    /// One service instance serves every test, so stored refresh times carry over between tests.
    /// </summary>
    private ServiceHost host = new ServiceHost(new FICDataService());

    public ServiceHostFixture()
    {
        host.AddServiceEndpoint(typeof(IFICDataService), new NetTcpBinding(SecurityMode.None), ADDRESS);
        host.Open();
    }

    public void Dispose()
    {
        host.Close();
    }
}

public class BindingProvider : ZALVITRADataServiceProvider
{
    public BindingProvider(string serviceaddress) : base(serviceaddress)
    {
    }

    public object Binding
    {
        get { return GetBinding(); }
    }
}

public class ZALVITRADataServiceProviderTests : IClassFixture<ServiceHostFixture>
{
    private ZALVITRADataServiceProvider provider = new ZALVITRADataServiceProvider(ServiceHostFixture.ADDRESS);

    [Fact]
    public void TestConnectionAnswersTrue()
    {
        Assert.True(provider.TestConnection());
        // The provider must leave no established TCP connection to the test port once the call
        // returns.
        Assert.DoesNotContain(IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpConnections(), c => c.RemoteEndPoint.Port == 8732 && c.State == TcpState.Established);
    }

    [Fact]
    public void RefreshDataTableReadsTableNameAndRefreshTime()
    {
        // The service writes the time in the "s" format, which drops fractions. A refresh at
        // 10:00:05.7 reads back as 10:00:05, so the lower bound needs this one-second margin.
        DateTime before = DateTime.UtcNow.AddSeconds(-1);
        DataTableQueryResult result = provider.RefreshDataTable("C1", "D1", true);
        Assert.Equal("DT_C1_D1", result.ResultTableName);
        Assert.InRange(result.LastRefreshTime_Utc.Value, before, DateTime.UtcNow);
        Assert.Equal(string.Empty, result.ErrorMessage);
    }

    [Fact]
    public void RefreshDataTableReadsErrorForEmptyCompanyId()
    {
        DataTableQueryResult result = provider.RefreshDataTable("", "D1", false);
        Assert.NotEqual(string.Empty, result.ErrorMessage);
        Assert.Contains("D1", result.ErrorDetail);
        Assert.Equal(string.Empty, result.ResultTableName);
        Assert.Null(result.LastRefreshTime_Utc);
    }

    [Fact]
    public void AddressPicksBinding()
    {
        // The upper-case scheme still picks net.tcp.
        Assert.IsType<NetTcpBinding>(new BindingProvider("NET.TCP://localhost:8732/x").Binding);
        Assert.IsType<NetNamedPipeBinding>(new BindingProvider("net.pipe://localhost/x").Binding);
    }
}
