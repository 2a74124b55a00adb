/*
 * Points OrderPrintService at the local SfExpressServer and AddressServer through the SFApiUrl,
 * SFSenderToken and AddressApiHost environment variables. It registers waybill SF1234567890 with
 * check value 5678 and two routes. The tests then check the route JSON, the "NG," error strings
 * and the split address. Because the service reads these variables, Dispose stops both servers and
 * clears the variables for tests that run later.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using StandInServers;
using TALBEREN.Application.ToolService.ToolWcfService;
using Xunit;

// OrderPrintService against the stand-ins of SF Express's API and of the address API.
public class OrderPrintServiceTests : IDisposable
{
    readonly SfExpressServer sf = new SfExpressServer("sf-token");
    readonly AddressServer address = new AddressServer();

    public OrderPrintServiceTests()
    {
        Environment.SetEnvironmentVariable("SFApiUrl", sf.ServiceUrl);
        Environment.SetEnvironmentVariable("SFSenderToken", "sf-token");
        Environment.SetEnvironmentVariable("AddressApiHost", address.Url);
        // The tuple holds the value GetSFExpInfo must receive as its second argument, and the
        // route objects returned for this waybill.
        sf.Waybills["SF1234567890"] = ("5678", new object[] {
            new { acceptTime = "2024-04-20 10:00:00", acceptAddress = "深圳市", remark = "顺丰速运 已收取快件", opCode = "50" },
            new { acceptTime = "2024-04-21 09:30:00", acceptAddress = "杭州市", remark = "快件已签收", opCode = "80" } });
    }

    public void Dispose()
    {
        sf.Dispose();
        address.Dispose();
        foreach (var name in new[] { "SFApiUrl", "SFSenderToken", "AddressApiHost" }) Environment.SetEnvironmentVariable(name, null);
    }

    [Fact]
    public void GetSFExpInfo_GivesTheRoutesOfTheWaybill()
    {
        var data = JObject.Parse(OrderPrintService.GetSFExpInfo("SF1234567890", "5678"));
        var routeResp = data["msgData"]["routeResps"][0];
        Assert.Equal("SF1234567890", (string)routeResp["mailNo"]);
        Assert.Equal(new[] { "顺丰速运 已收取快件", "快件已签收" }, routeResp["routes"].Select(r => (string)r["remark"]));
    }

    [Fact]
    public void GetSFExpInfo_GivesNG_OnAWrongSignatureOrAnErrorAnswered()
    {
        // The three failures are a wrong check value, an unknown waybill and a token differing
        // from the server's "sf-token"; each is answered as "NG," followed by the server's
        // message.
        Assert.Equal("NG,手机号后4位不正确", OrderPrintService.GetSFExpInfo("SF1234567890", "0000"));
        Assert.Equal("NG,运单号不存在：SF0000000000", OrderPrintService.GetSFExpInfo("SF0000000000", "5678"));
        // Changed after construction, the token is picked up by the next call, so the service
        // reads it on each call.
        Environment.SetEnvironmentVariable("SFSenderToken", "another-token");
        Assert.Equal("NG,数字签名无效，签名不正确", OrderPrintService.GetSFExpInfo("SF1234567890", "5678"));
    }

    [Fact]
    public void GetRevisedAddress_SplitsTheAddressText()
    {
        var info = OrderPrintService.GetRevisedAddress("张三 13800138000 浙江省杭州市西湖区文三路100号");
        Assert.Equal(new[] { "张三", "13800138000", "浙江省", "杭州市", "西湖区", "文三路100号" },
            new[] { info.person, info.phonenum, info.province, info.city, info.county, info.detail });
    }

    [Fact]
    public void GetRevisedAddress_SendsTheWholeText_WithAHashOrAmpersand()
    {
        var info = OrderPrintService.GetRevisedAddress("李四 13900139000 浙江省杭州市西湖区文三路100号3#楼A&B座");
        // The # and & stay in the detail, so the text reaches the address API whole rather than
        // being cut at them.
        Assert.Equal("文三路100号3#楼A&B座", info.detail);
    }

    [Fact]
    public void GetRevisedAddress_GivesNull_WhenTheApiDoesNotAnswer()
    {
        // With the address server stopped the call gets no answer, and GetRevisedAddress gives
        // null instead of throwing.
        address.Dispose();
        Assert.Null(OrderPrintService.GetRevisedAddress("张三 13800138000 浙江省杭州市西湖区文三路100号"));
    }
}
