/*
 * Runs the client services against a real database through the WSDataLink repository. The
 * constructor first calls Dispose to remove rows left by an earlier run, then seeds accounts,
 * devices, versions, skins, skin details and notices whose keys start with T-. Dispose deletes
 * them again by that prefix. xUnit builds a new instance for each test and disposes it afterwards,
 * so every test starts from the same seed. Tests compare Code, Msg and data as one tuple, so a
 * failure shows all the fields together.
 */
using System;
using System.Linq;
using Learun.Application.TwoDevelopment.TALBEREN_WisdomStore;
using Learun.Cache.Factory;
using Learun.DataBase.Repository;
using Learun.Util;
using TALBEREN.Application.ToolEntity;
using TALBEREN.Application.ToolEntity.WisdomStoreWcfService;
using TALBEREN.Application.ToolService.WisdomStoreWcfService.Client;
using Xunit;

// The client app's login and accounts, device self-check, app version, skins and notices.
public class ClientTests : IDisposable
{
    /// <summary>
    /// Every seed, change and cleanup goes through this one repository, so each test sees the rows
    /// the constructor wrote.
    /// </summary>
    readonly IRepository db = new RepositoryFactory().BaseRepository("WSDataLink");

    public ClientTests()
    {
        // Calling the cleanup first clears rows that an interrupted run left behind, so the fixed
        // keys below start from a clean table.
        Dispose();
        // the password stored as the login checks it: MD5 of the DES of the password with the account's key
        db.Insert(new CustomerMainEntity { StoreCustomerId = "T-SC1", CustomerId = "T-C1", LoginName = "t_shop", PassKey = "k1",
            LoginPassword = Md5Helper.Encrypt(DESEncrypt.Encrypt("secret", "k1").ToLower(), 32).ToLower(), UserName = "王五", Nickname = "小王" });
        // This is a second account of the same customer, which makes the customer's account count
        // two for the listing and paging tests; no test logs in with it.
        db.Insert(new CustomerMainEntity { StoreCustomerId = "T-SC2", CustomerId = "T-C1", LoginName = "t_shop2", PassKey = "k2", LoginPassword = "x" });
        // T-M1 is enabled and T-M2 is disabled for the self-check test; T-M1 is later reused as a
        // registered device that is not linked to the account.
        db.Insert(new MachineMainEntity { MachineId = "T-M1", EnabledMark = 1 });
        db.Insert(new MachineMainEntity { MachineId = "T-M2", EnabledMark = 0 });
        // T-V3 is the newest and highest version but is disabled, so the latest enabled version is
        // T-V2.
        db.ExecuteBySql(@"INSERT INTO Store_CommonAPPVersion (APPVersionId, VersionNo, EnabledMark, CreateDate) VALUES
            ('T-V1', '1.0.0', 1, '2024-01-01'), ('T-V2', '1.1.0', 1, '2024-03-01'), ('T-V3', '2.0.0', 0, '2024-05-01')");
        // T-S2 (SortCode 1) sorts before T-S1 (SortCode 2); T-S3 is disabled; T-S4 has no customer
        // and SysMark 1, making it the system skin.
        db.ExecuteBySql(@"INSERT INTO Store_CommonAPPSkin (APPSkinId, CustomerId, FullName, SysMark, EnabledMark, SortCode) VALUES
            ('T-S1', 'T-C1', '红', 0, 1, 2), ('T-S2', 'T-C1', '金', NULL, 1, 1), ('T-S3', 'T-C1', '停用', 0, 0, 3), ('T-S4', NULL, '系统', 1, 1, 1)");
        // T-D2 is disabled, so skin T-S1 should list only T-D1. T-D1 is also used elsewhere as a
        // device number, but that is a different table.
        db.ExecuteBySql(@"INSERT INTO Store_CommonAPPSkinDetail (APPSkinDetailId, APPSkinId, EnCode, EnabledMark, SortCode) VALUES
            ('T-D1', 'T-S1', 'top', 1, 1), ('T-D2', 'T-S1', 'bottom', 0, 2), ('T-D3', 'T-S2', 'top', 1, 1)");
        // T-N2 is disabled and T-N3 belongs to another customer, so customer T-C1 has a single
        // visible notice.
        db.ExecuteBySql(@"INSERT INTO Store_ClientNotice (ClientNoticeId, CustomerId, Title, EnabledMark, CreateDate) VALUES
            ('T-N1', 'T-C1', '上新', 1, '2024-01-01'), ('T-N2', 'T-C1', '停用', 0, '2024-01-02'), ('T-N3', 'T-C2', '别家', 1, '2024-01-03')");
    }

    public void Dispose()
    {
        // Each entry is "table column", and the space becomes " WHERE ", giving for example DELETE
        // FROM Store_MachineMain WHERE MachineId LIKE 'T-%'. Store_MachineMain appears twice
        // because devices registered by login get a MachineId from the service, but their DeviceNo
        // starts with T-.
        foreach (var t in new[] { "Store_CustomerMain StoreCustomerId", "Store_MachineMain MachineId", "Store_CommonAPPVersion APPVersionId",
            "Store_CommonAPPSkin APPSkinId", "Store_CommonAPPSkinDetail APPSkinDetailId", "Store_ClientNotice ClientNoticeId",
            "Store_MachineMain DeviceNo", "Store_CustomerMachineLink StoreCustomerId" })
            db.ExecuteBySql("DELETE FROM " + t.Replace(" ", " WHERE ") + " LIKE 'T-%'");
        // Environment variables are process-wide, so the login test's setting would otherwise leak
        // into later tests.
        Environment.SetEnvironmentVariable("InteSignExpireTime", null);
    }

    /// <summary>
    /// This reduces a response to (Code, Msg), so responses with different item types fit in one
    /// array for Assert.All.
    /// </summary>
    static (EnumCode, string) R<T>(ResListEntity<T> res) => (res.Code, res.Msg);

    /// <summary>
    /// The rows argument is the page size and page is the page number; sorting is always ascending.
    /// </summary>
    static Pagination Page(int rows, int page, string sidx) => new Pagination { rows = rows, page = page, sidx = sidx, sord = "ASC" };

    [Fact]
    public void CustomerLogin_RightPassword_GivesATokenAndTheAccount_CachedUnderTheToken()
    {
        // The expected ExpireTime of 1800 is this value taken as minutes: 30 × 60 seconds.
        Environment.SetEnvironmentVariable("InteSignExpireTime", "30");
        var res = new CustomerMain().CustomerLogin(new ReqCustomerLogin { LoginName = "t_shop", LoginPassword = "secret" });
        Assert.Equal((EnumCode.Success, "登陆成功"), (res.Code, res.Msg));
        Assert.Equal(("T-SC1", "T-C1", "王五", 1800), (res.Data.StoreCustomerId, res.Data.CustomerId, res.Data.UserName, res.Data.ExpireTime));
        // Reading the cache under the key built from the returned token checks that the cached
        // account carries that same token.
        var cached = CacheFactory.CaChe().GetCache<ResCustomerLogin>(WCFInterface.CacheTokenName(res.Data.Token));
        Assert.Equal(("T-SC1", res.Data.Token), (cached.StoreCustomerId, cached.Token));
    }

    [Fact]
    public void CustomerLogin_RefusesAnUnknownNameAndAWrongPassword_RegistersANewDevice()
    {
        var main = new CustomerMain();
        var unknown = main.CustomerLogin(new ReqCustomerLogin { LoginName = "t_nobody", LoginPassword = "secret" });
        Assert.Equal((EnumCode.LogOnInfoError, "账号不成在！"), (unknown.Code, unknown.Msg));
        // This password differs from the seeded one only in letter case. Because its DES and MD5
        // differ, the login must fail.
        var wrong = main.CustomerLogin(new ReqCustomerLogin { LoginName = "t_shop", LoginPassword = "Secret" });
        Assert.Equal((EnumCode.LogOnInfoError, "账号密码不正确！", null), (wrong.Code, wrong.Msg, wrong.Data));
        // a new device in the request is registered, linked to the account and given back with it
        var device = main.CustomerLogin(new ReqCustomerLogin { LoginName = "t_shop", LoginPassword = "secret", ReqDevice = new ReqMachineEntity { DeviceNo = "T-D1" } });
        // Single throws on zero or several rows, so this also checks that exactly one link was
        // created.
        var link = new CustomerMachineLinkBLL().GetEntitysByField(t => t.StoreCustomerId == "T-SC1").Single();
        Assert.Equal((EnumCode.Success, "T-SC1"), (device.Code, device.Data.StoreCustomerId));
        // The returned device must carry the link's MachineId, the number that was sent, and
        // OnlineMark 1.
        Assert.Equal((link.MachineId, "T-D1", 1), (device.Data.Machine.MachineId, device.Data.Machine.DeviceNo, device.Data.Machine.OnlineMark));
    }

    [Fact]
    public void CustomerLogin_KnowsARegisteredDeviceByItsNumber_AndRefusesOneNotLinkedToTheAccount()
    {
        var main = new CustomerMain();
        var login = new ReqCustomerLogin { LoginName = "t_shop", LoginPassword = "secret", ReqDevice = new ReqMachineEntity { DeviceNo = "T-D1" } };
        string id = main.CustomerLogin(login).Data.Machine.MachineId;
        // Logging in again with the same device number must find the registered device rather than
        // create a second one. The next assertion checks that the link count stays at one.
        var again = main.CustomerLogin(login);
        Assert.Equal((EnumCode.Success, id), (again.Code, again.Data.Machine.MachineId));
        Assert.Single(new CustomerMachineLinkBLL().GetEntitysByField(t => t.StoreCustomerId == "T-SC1"));
        // a device registered but not linked to this account
        db.ExecuteBySql("UPDATE Store_MachineMain SET DeviceNo='T-D9' WHERE MachineId='T-M1'");
        login.ReqDevice.DeviceNo = "T-D9";
        var other = main.CustomerLogin(login);
        Assert.Equal((EnumCode.NotRelated, "设备与账号信息不匹配！", null), (other.Code, other.Msg, other.Data));
    }

    [Fact]
    public void GetResCustomer_And_GetStoreAccountList_GiveTheCustomersAccounts()
    {
        var main = new CustomerMain();
        var res = main.GetResCustomer("{\"CustomerId\":\"T-C1\"}");
        // The names are sorted before comparing, because the test does not fix the order of the
        // result.
        Assert.Equal(new[] { "t_shop", "t_shop2" }, res.Data.Select(c => c.LoginName).OrderBy(n => n));
        Assert.Equal((EnumCode.Success, 2), (res.Code, res.RecordCount));
        // One row per page, page 2, sorted by LoginName: t_shop then t_shop2, so the page should
        // hold only T-SC2.
        var pagination = Page(1, 2, "LoginName");
        var page = main.GetStoreAccountList("{\"CustomerId\":\"T-C1\"}", pagination);
        // RecordCount counts the rows returned (1). The total of 2 is written back into the
        // Pagination object that was passed in.
        Assert.Equal((EnumCode.Success, "T-SC2", 1, 2), (page.Code, page.Data.Single().StoreCustomerId, page.RecordCount, pagination.records));
    }

    [Fact]
    public void MachineSelfCheck_StampsAnEnabledDevice_NotADisabledOne_NorAnUnknownOne()
    {
        var machine = new MachineMain();
        Assert.Equal(EnumCode.Success, machine.MachineSelfCheck(new AccountSearch { SearchString = "T-M1" }).Code);
        // The result for the disabled device is not checked; only its date below matters.
        machine.MachineSelfCheck(new AccountSearch { SearchString = "T-M2" });
        var bll = new MachineMainBLL();
        // The date must fall within a minute of now, which shows the enabled device was stamped by
        // this call.
        Assert.InRange(bll.GetEntity("T-M1").AutoCheckLastDate.Value, DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        Assert.Null(bll.GetEntity("T-M2").AutoCheckLastDate);
        var unknown = machine.MachineSelfCheck(new AccountSearch { SearchString = "T-M9" });
        // An unknown device still answers Success.
        Assert.Equal(EnumCode.Success, unknown.Code);
    }

    [Fact]
    public void GetResCommonAPPVersion_GivesTheLatestEnabledVersion_AndFailsWhenThereIsNone()
    {
        var version = new CommonAPPVersion();
        // no version is assigned (the link is empty), so the latest one is given with UpdateMark 1 whatever the client has
        var res = version.GetResCommonAPPVersion(new ReqCommonAPPVersion { VersionNo = "1.0.0" });
        Assert.Equal(("T-V2", "1.1.0", 1), (res.Data.APPVersionId, res.Data.VersionNo, res.Data.UpdateMark));
        // This disables every test version, so no enabled version remains to choose from.
        db.ExecuteBySql("UPDATE Store_CommonAPPVersion SET EnabledMark=0 WHERE APPVersionId LIKE 'T-%'");
        var none = version.GetResCommonAPPVersion(new ReqCommonAPPVersion { VersionNo = "1.0.0" });
        Assert.Equal((EnumCode.ThrowException, "数据获取出错！", null), (none.Code, none.Msg, none.Data));
    }

    [Fact]
    public void CommonAPPSkin_ListsTheCustomersSkins_TheSystemSkins_AndASkinsDetails()
    {
        var skin = new CommonAPPSkin();
        // Only the customer's enabled skins appear, in SortCode order; the disabled T-S3 and the
        // customerless T-S4 are left out.
        Assert.Equal(new[] { "T-S2", "T-S1" }, skin.GetResAPPSkins(Page(10, 1, "SortCode"), "{\"CustomerId\":\"T-C1\"}").Data.Select(s => s.APPSkinId));
        Assert.Contains("T-S4", skin.GetSysAPPSkins(Page(10, 1, "SortCode"), "{}").Data.Select(s => s.APPSkinId));
        // The system list must not contain a customer's own skin.
        Assert.DoesNotContain("T-S1", skin.GetSysAPPSkins(Page(10, 1, "SortCode"), "{}").Data.Select(s => s.APPSkinId));
        // The disabled detail T-D2 is left out.
        Assert.Equal(new[] { "T-D1" }, skin.GetResAPPSkinDetail(Page(10, 1, "SortCode"), "{\"APPSkinId\":\"T-S1\"}").Data.Select(d => d.APPSkinDetailId));
    }

    [Fact]
    public void GetClientNotices_GivesTheCustomersEnabledNotices()
    {
        var res = new ClientNotice().GetClientNotices("{\"CustomerId\":\"T-C1\"}", Page(10, 1, "CreateDate"));
        // The disabled notice and the other customer's notice are both filtered out.
        Assert.Equal(new[] { "上新" }, res.Data.Select(n => n.Title));
    }

    [Fact]
    public void EveryCall_GivesThrowExceptionAndItsMessage_WhenTheDatabaseFails()
    {
        string saved = Environment.GetEnvironmentVariable("TALBEREN_DB");
        // Points TALBEREN_DB at port 1 on the loopback address so the calls below meet a failing
        // database. The finally block restores the saved value, or removes the variable if it was
        // null, even when an assertion throws.
        Environment.SetEnvironmentVariable("TALBEREN_DB", "Host=127.0.0.1;Port=1;Database=none;Username=postgres;Password=postgres");
        try
        {
            var login = new CustomerMain().CustomerLogin(new ReqCustomerLogin { LoginName = "t_shop", LoginPassword = "secret" });
            // Login answers with its own message, unlike the list calls below.
            Assert.Equal((EnumCode.ThrowException, "Redis连接出错！"), (login.Code, login.Msg));
            var main = new CustomerMain();
            // Assert.All applies the same (Code, Msg) check to each reduced response.
            Assert.All(new[] { R(main.GetResCustomer("{}")), R(main.GetStoreAccountList("{}", Page(10, 1, null))) },
                r => Assert.Equal((EnumCode.ThrowException, "用户数据获取出错！"), r));
            var skin = new CommonAPPSkin();
            Assert.All(new[] { R(skin.GetResAPPSkins(Page(10, 1, null), "{}")), R(skin.GetSysAPPSkins(Page(10, 1, null), "{}")),
                R(skin.GetResAPPSkinDetail(Page(10, 1, null), "{}")), R(new ClientNotice().GetClientNotices("{}", Page(10, 1, null))) },
                r => Assert.Equal((EnumCode.ThrowException, "数据获取出错！"), r));
        }
        finally { Environment.SetEnvironmentVariable("TALBEREN_DB", saved); }
    }
}
