/*
 * Seeds a system pricing save (customer '0', id SystemId) with two categories: T-PA1, priced in
 * 999 and 9999 gold, and T-PA2, priced in 18K. Also seeded are another customer's save T-S2, a
 * disabled save T-S3, customers T-C1 to T-C3 and two T-PA1 products. The tests then drive
 * PriceMechanismCenter through copying the system save for T-C1, reading, changing, restoring and
 * deleting it. Dispose removes fees, golds, mains and saves in that child-to-parent order through
 * nested subqueries. It also runs first in the constructor, so leftovers of a failed run do not
 * collide with the fixed ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Learun.Application.TwoDevelopment.TALBEREN_WisdomStore;
using Learun.DataBase.Repository;
using TALBEREN.Application.ToolEntity.WisdomStoreWcfService;
using TALBEREN.Application.ToolService.WisdomStoreWcfService;
using Xunit;

// A customer's pricing schemes, copied from the system's scheme (CustomerId '0') and changed per gold type.
public class PriceMechanismCenterTests : IDisposable
{
    /// <summary>
    /// SystemId is the system save seeded below; DefaultId is the id GetMode is expected to fall
    /// back to.
    /// </summary>
    const string SystemId = "44D56AB5-9F3B-44E5-832B-8090FEDC4221", DefaultId = "2F3562EB-D8C3-454F-8500-11C89A04634C";
    /// <summary>
    /// These are the gold type ids that T-GP1 and T-GP2 name 足金999 and 足金9999.
    /// </summary>
    const string G999 = "757a4843-cb4e-4790-ad3e-df9bc762fce9", G9999 = "93ba8aac-5f13-4d3c-8e41-448189de4f12";
    readonly IRepository db = new RepositoryFactory().BaseRepository("WSDataLink");
    readonly PriceMechanismCenter center = new PriceMechanismCenter();

    public PriceMechanismCenterTests()
    {
        Dispose();
        // T-PA1 has GoldTypeIdMark 1, and the three gold type rows have price bases 1, 1.002 and
        // 0.75. In the system save, T-G1 (999) has mode 1, unit A 10, a labour fee of 5 for 0–10
        // and a rate of 1.2. T-G2 (9999) has mode 2, unit A 12 and labour 6, and T-G3 (18K) has an
        // accessories fee of 8. T-C1 has no scheme, while T-C2 and T-C3 point at the missing
        // T-GONE with marks 1 and 0. The products' fees total 8 + 2 = 10 and 20 + 3 = 23.
        db.ExecuteBySql($@"
INSERT INTO TalberenZJ_CommonV2PriceAdd (PriceAddId, CategoryId, PriceAddName, GoldTypeIdMark, SortCode) VALUES ('T-PA1', 0, '足金', 1, 1), ('T-PA2', 1, '旧料', 0, 2);
INSERT INTO TalberenZJ_CommonV2GoldTypePriceAdd (GoldTypePriceAddId, PriceAddId, GoldTypeId, GoldTypePriceAddName, GoldTypePriceBase, SortCode) VALUES
 ('T-GP1', 'T-PA1', '{G999}', '足金999', 1, 1), ('T-GP2', 'T-PA1', '{G9999}', '足金9999', 1.002, 2), ('T-GP3', 'T-PA2', 'T-18K', '18K', 0.75, 3);
INSERT INTO TalberenZJ_ClientV2AddPriceSave (AddPriceSaveId, CustomerId, SaveName, SystemMark, EnabledMark) VALUES
 ('{SystemId}', '0', '系统方案', 1, 1), ('T-S2', 'T-C2', '别家', 0, 1), ('T-S3', 'T-C1', '停用', 0, 0);
INSERT INTO TalberenZJ_ClientV2AddPriceMain (ClientAddPriceId, CustomerId, AddPriceSaveId, PriceAddId) VALUES
 ('T-M1', '0', '{SystemId}', 'T-PA1'), ('T-M2', '0', '{SystemId}', 'T-PA2'), ('T-M3', 'T-C2', 'T-S2', 'T-PA1');
INSERT INTO TalberenZJ_ClientV2AddPriceGolds (ClientAddPriceGoldId, ClientAddPriceId, GoldTypeId, PriceAddMode, GoldPriceCategory, GoldPriceUnitA, GoldPriceUnitB, UserDefinedMark, PriceNameMark) VALUES
 ('T-G1', 'T-M1', '{G999}', 1, 1, 10, 20, 1, 1), ('T-G2', 'T-M1', '{G9999}', 2, 1, 12, 20, 1, 0), ('T-G3', 'T-M2', 'T-18K', 2, 0, 0, 30, 1, 1),
 ('T-G5', 'T-M3', '{G999}', 1, 1, 11, 0, 1, 1);
INSERT INTO TalberenZJ_ClientAddPriceFees (ClientAddPriceFeeId, ClientAddPriceGoldId, FeeCategoryId, StartValue, EndValue, AddValue, SortCode) VALUES
 ('T-F1', 'T-G1', 1, 0, 10, 5, 1), ('T-F2', 'T-G1', 3, 0, 0, 1.2, 2), ('T-F3', 'T-G2', 1, 0, 10, 6, 1), ('T-F4', 'T-G3', 2, 0, 0, 8, 1);
INSERT INTO Client_CustomerMain (CustomerId, ShopGoldPriceV2SetId, ShopGoldPriceV2SetMark) VALUES ('T-C1', NULL, NULL), ('T-C2', 'T-GONE', 1), ('T-C3', 'T-GONE', 0);
INSERT INTO view_Store_ProductMain (ProductId, BuyCategoryId, CategoryId, GoldTypeId, SaleFeePrice, SaleOtherFeePrice) VALUES
 ('T-P1', 'T-PA1', 'c1', '{G999}', 8, 2), ('T-P2', 'T-PA1', 'c1', '{G9999}', 20, 3);");
    }

    public void Dispose()
    {
        // Saves are selected by customer as well as by id, so saves made by GenerateAddPrice for
        // T-C1 are found whatever their id; the system save's fixed id is added by value.
        const string saves = "SELECT AddPriceSaveId FROM TalberenZJ_ClientV2AddPriceSave WHERE CustomerId LIKE 'T-%' OR AddPriceSaveId LIKE 'T-%' OR AddPriceSaveId = '" + SystemId + "'";
        const string mains = "SELECT ClientAddPriceId FROM TalberenZJ_ClientV2AddPriceMain WHERE AddPriceSaveId IN (" + saves + ")";
        // Each subquery feeds the next, so the fee delete finds its gold ids before those gold
        // rows are deleted by the following statement.
        const string golds = "SELECT ClientAddPriceGoldId FROM TalberenZJ_ClientV2AddPriceGolds WHERE ClientAddPriceId IN (" + mains + ")";
        db.ExecuteBySql($@"DELETE FROM TalberenZJ_ClientAddPriceFees WHERE ClientAddPriceGoldId IN ({golds});
DELETE FROM TalberenZJ_ClientV2AddPriceGolds WHERE ClientAddPriceId IN ({mains});
DELETE FROM TalberenZJ_ClientV2AddPriceMain WHERE AddPriceSaveId IN ({saves});
DELETE FROM TalberenZJ_ClientV2AddPriceSave WHERE AddPriceSaveId IN ({saves});
DELETE FROM TalberenZJ_CommonV2PriceAdd WHERE PriceAddId LIKE 'T-%';
DELETE FROM TalberenZJ_CommonV2GoldTypePriceAdd WHERE GoldTypePriceAddId LIKE 'T-%';
DELETE FROM Client_CustomerMain WHERE CustomerId LIKE 'T-%';
DELETE FROM view_Store_ProductMain WHERE ProductId LIKE 'T-%';");
    }

    /// <summary>
    /// Copies the system save for T-C1 under the name 我的方案 and returns the new save's id.
    /// </summary>
    string Generate() => center.GenerateAddPrice(new GenerateAddPriceInput { SaveName = "我的方案", AddPriceSaveId = SystemId }, "T-C1");

    /// <summary>
    /// Single throws unless the save holds exactly one gold row of that type.
    /// </summary>
    AllPriceMechanismModel Gold(string saveId, string goldTypeId) => center.GetAllAddPriceGolds(saveId).Single(n => n.GoldTypeId == goldTypeId);

    /// <summary>
    /// Packs the mode, unit A, and the labour then rate fees as "category:value", with "0.##"
    /// dropping trailing zeros; the system's 999 row reads (1, 10, "1:5;3:1.2").
    /// </summary>
    static (int?, decimal?, string) Shape(PriceMechanismOutput m) =>
        (m.PriceAddMode, m.GoldPriceUnitA, string.Join(";", m.CostLaborList.Concat(m.CostRateList).Select(n => n.FeeCategoryId + ":" + n.AddValue?.ToString("0.##"))));

    [Fact]
    public async Task Scheme_GeneratedFromTheSystems_ChangedReadBackRestoredAndDeleted()
    {
        string id = Generate();
        // Other saves may exist in the database, so the listing is narrowed to the new save and
        // the seeded ones; T-C1 sees its own save and the system save, not T-C2's.
        var listed = (await center.GetAddPriceSave("T-C1")).Where(n => n.AddPriceSaveId == id || n.AddPriceSaveId.StartsWith("T-") || n.AddPriceSaveId == SystemId);
        Assert.Equal(new[] { "我的方案", "系统方案" }, listed.Select(n => n.SaveName).OrderBy(n => n));
        Assert.True(center.UpdateSaveName(new UpdateSaveNameInput { AddPriceSaveId = id, SaveName = "改名" }));
        // The copy's reference is the save it was made from.
        Assert.Equal(("改名", "T-C1", SystemId), (center.GetAddPriceSaveById(id).SaveName, center.GetAddPriceSaveById(id).CustomerId, center.GetReferenceAddPriceSave(id).AddPriceSaveId));

        // the system's gold types, mark-ups and fees are copied into the scheme
        var gold = Gold(id, G999);
        var input = new PriceMechanismInput { ClientAddPriceId = gold.ClientAddPriceId, GoldTypeId = G999, ClientAddPriceGoldId = gold.ClientAddPriceGoldId };
        var read = center.GetPriceMechanism(input);
        Assert.Equal((1, 10m, "1:5;3:1.2"), Shape(read));
        // CategoryId 0 and base 1 come from T-PA1 and T-GP1; MaxWorkFee 10 is P1's 8 + 2, the 999
        // product, not P2's 23.
        Assert.Equal((0, id, 1m, 10m), (read.CategoryId, read.AddPriceSaveId, read.GoldTypePriceBase, read.MaxWorkFee));

        var entity = center.GetClientV2AddPriceGolds(gold.ClientAddPriceGoldId);
        entity.PriceAddMode = 3; entity.GoldPriceUnitA = 15;
        // The intervals are labour 0–5 at 6 and a rate interval with nothing set, which does not
        // come back in the read below.
        var intervals = new List<PriceMechanismIntervalModel> { new PriceMechanismIntervalModel { FeeCategoryId = 1, StartValue = 0, EndValue = 5, AddValue = 6, SortCode = 1 }, new PriceMechanismIntervalModel { FeeCategoryId = 3 } };
        Assert.Equal(gold.ClientAddPriceGoldId, center.UpdatePriceMechanism(entity, intervals));
        Assert.Equal((3, 15m, "1:6"), Shape(center.GetPriceMechanism(input)));

        // Restoring against the reference save puts back the system row's mode, unit A and fees.
        center.RestoreDefault(new RestoreDefaultInput { ClientAddPriceGoldId = gold.ClientAddPriceGoldId }, center.GetReferenceAddPriceSave(id));
        Assert.Equal((1, 10m, "1:5;3:1.2"), Shape(center.GetPriceMechanism(input)));

        // fees of one gold type removed and put back
        string gold18K = Gold(id, "T-18K").ClientAddPriceGoldId;
        // The fee copied for the 18K row is removed.
        Assert.True(center.DeleteAddPriceFees(gold18K));
        Assert.Empty(center.GetPriceMechanismIntervalList(gold18K));
        // A fee given only its gold id, category 2 and value 9 is saved and read back as the row's
        // only fee.
        Assert.True(center.InsertAddPriceFees(new List<ClientAddPriceFeesEntity> { new ClientAddPriceFeesEntity { ClientAddPriceGoldId = gold18K, FeeCategoryId = 2, AddValue = 9 } }));
        Assert.Equal(9m, center.GetPriceMechanismIntervalList(gold18K).Single().AddValue);

        // the scheme in use, its gold prices and the gold types of a category
        Assert.True(center.EnableMode("T-C1", id));
        // Enabling stores the save as the customer's scheme id with mark 1.
        Assert.Equal((id, 1), (center.GetMode("T-C1").ShopGoldPriceV2SetId, center.GetMode("T-C1").ShopGoldPriceV2SetMark));
        var prices = center.GetRealTimeGoldPrice(id, new List<string> { "T-PA1" });
        // These are unit A values of each copied T-PA1 gold, named from the gold type rows: 10 for
        // 999 and 12 for 9999.
        Assert.Equal(new[] { "足金999:10", "足金9999:12" }, prices.Select(n => n.GoldTypePriceAddName + ":" + n.GoldPriceUnit.Value.ToString("0")));
        // With no categories and true, all three golds of the save come back.
        Assert.Equal(3, center.GetRealTimeGoldPrice(id, null, true).Count);
        var subset = center.GetCategorySubset(new CategorySubsetInput { PriceAddId = "T-PA1", AddPriceSaveId = id });
        Assert.Equal(new[] { G999 + ":克重加价", G9999 + ":货品已隐藏" }, subset.Select(n => n.GoldTypeId + ":" + n.PriceAddName));

        // Deleting the save takes its mains, its golds and their fees with it, as the checks below
        // show.
        center.DeleteAddPriceSave(id);
        Assert.Null(center.GetAddPriceSaveById(id));
        Assert.Empty(center.GetAddPriceMainList(id));
        Assert.Empty(center.GetAllAddPriceGolds(id));
        // The fee inserted for the 18K row is gone as well.
        Assert.Empty(db.FindList<string>("select ClientAddPriceFeeId from TalberenZJ_ClientAddPriceFees where ClientAddPriceGoldId = @gold18K", new { gold18K }));
    }

    [Fact]
    public void GenerateAddPrice_ACategoryWithoutGoldTypes_GetsNoGoldRowInTheCopy()
    {
        // T-PA3 has no gold type rows, yet the system save holds a main for it.
        db.ExecuteBySql($@"INSERT INTO TalberenZJ_CommonV2PriceAdd (PriceAddId, CategoryId, PriceAddName, GoldTypeIdMark, SortCode) VALUES ('T-PA3', 0, '银', 0, 3);
INSERT INTO TalberenZJ_ClientV2AddPriceMain (ClientAddPriceId, CustomerId, AddPriceSaveId, PriceAddId) VALUES ('T-M4', '0', '{SystemId}', 'T-PA3');");
        string id = Generate();
        // The copy gets one main per category, so three.
        Assert.Equal(3, center.GetAddPriceMainList(id).Count());
        // Golds exist only for the three gold types; ordinal order puts G999 ('7') before G9999
        // ('9') before "T-18K" ('T').
        Assert.Equal(new[] { G999, G9999, "T-18K" }, center.GetAllAddPriceGolds(id).Select(n => n.GoldTypeId).OrderBy(n => n, StringComparer.Ordinal));
    }

    [Fact]
    public void ProcessGoldData_Copies999Into9999_OnlyWhereTheCategoryHoldsBoth()
    {
        var gold999 = center.GetClientV2AddPriceGolds("T-G1");
        gold999.GoldPriceUnitA = 99;
        // T-M1 holds 999 and 9999: the 9999 row given is updated with the 999 values, keeping its id and gold type
        var (update, add, converted) = PriceMechanismCenter.ProcessGoldData(new List<ClientV2AddPriceGoldsEntity> { gold999, center.GetClientV2AddPriceGolds("T-G2") });
        Assert.True(converted);
        Assert.Empty(add);
        // The unit A of 99 set on the 999 row is what the 9999 row takes.
        Assert.Equal(("T-G2", G9999, "T-M1", 99m), (update.Single().ClientAddPriceGoldId, update.Single().GoldTypeId, update.Single().ClientAddPriceId, update.Single().GoldPriceUnitA));
        // no 9999 row given: a new one is made
        (update, add, converted) = PriceMechanismCenter.ProcessGoldData(new List<ClientV2AddPriceGoldsEntity> { gold999 });
        Assert.Empty(update);
        Assert.Equal((G9999, "T-M1", 99m), (add.Single().GoldTypeId, add.Single().ClientAddPriceId, add.Single().GoldPriceUnitA));
        // The new row gets an id of its own rather than the 999 row's.
        Assert.NotEqual("T-G1", add.Single().ClientAddPriceGoldId);
        // T-M3 holds only 999: nothing to convert
        (update, add, converted) = PriceMechanismCenter.ProcessGoldData(new List<ClientV2AddPriceGoldsEntity> { center.GetClientV2AddPriceGolds("T-G5") });
        Assert.False(converted);
        Assert.Empty(update.Concat(add));
    }

    [Fact]
    public void IsCompleteSetup_WhenTheSchemeHasAsManyGoldTypesAsTheSystems_9999LeftOutOnRequest()
    {
        string id = Generate();
        // A fresh copy has the same three gold rows as the system save.
        Assert.True(center.IsCompleteSetup(id, false));
        string gold9999 = Gold(id, G9999).ClientAddPriceGoldId;
        // The fees are removed first, then the 9999 row itself.
        center.DeleteAddPriceFees(gold9999);
        db.ExecuteBySql("delete from TalberenZJ_ClientV2AddPriceGolds where ClientAddPriceGoldId = @gold9999", new { gold9999 });
        Assert.False(center.IsCompleteSetup(id, false));
        // Passing true leaves 9999 out of the comparison, so its absence does not count.
        Assert.True(center.IsCompleteSetup(id, true));
        // a scheme made without a reference has the categories but no gold types
        string bare = center.GenerateAddPrice(new GenerateAddPriceInput { SaveName = "空" }, "T-C1");
        // There is one main per system category, T-PA1 and T-PA2.
        Assert.Equal(2, center.GetAddPriceMainList(bare).Count());
        Assert.False(center.IsCompleteSetup(bare, true));
    }

    [Fact]
    public void GetPriceMechanism_OfAGoldTypeNotYetSet_GivesTheDefaults()
    {
        // old material is marked up by rate; its category has no products, so the highest fee of all products
        var read = center.GetPriceMechanism(new PriceMechanismInput { ClientAddPriceId = "T-M2", GoldTypeId = "T-18K" });
        // No ClientAddPriceGoldId is given, so these are defaults rather than T-G3's values. The
        // fee lists are empty even though T-G3 holds a fee of 8. CategoryId 1 and base 0.75 come
        // from T-PA2 and T-GP3, and MaxWorkFee 23 is P2's 20 + 3, the highest of all products.
        Assert.Equal((2, 1, 3, 0.17m, 1, 0.75m, 23m), (read.PriceAddMode, read.GoldPriceCategory, read.FeeCategoryMode, read.GroupGoldWeight, read.CategoryId, read.GoldTypePriceBase, read.MaxWorkFee));
        Assert.Empty(read.CostLaborList.Concat(read.CostRateList).Concat(read.CostAccessoriesList));
        // For T-PA1, whose CategoryId is 0, the default mode is 1 instead.
        Assert.Equal(1, center.GetPriceMechanism(new PriceMechanismInput { ClientAddPriceId = "T-M1", GoldTypeId = G999 }).PriceAddMode);
    }

    [Fact]
    public void GetMode_FallsBackToTheDefaultScheme_UnlessTheCustomerTurnedItOff()
    {
        // T-C1 has no scheme id of its own.
        Assert.Equal(DefaultId, center.GetMode("T-C1").ShopGoldPriceV2SetId);
        Assert.Equal((DefaultId, 1), (center.GetMode("T-C1").ShopGoldPriceV2SetId, center.GetMode("T-C1").ShopGoldPriceV2SetMark));
        Assert.Equal(DefaultId, center.GetMode("T-C2").ShopGoldPriceV2SetId);   // its scheme is gone
        Assert.Equal("T-GONE", center.GetMode("T-C3").ShopGoldPriceV2SetId);    // mark 0: left alone
        // With true, the default id comes back for T-C1 as well.
        Assert.Equal(DefaultId, center.GetMode("T-C1", true).ShopGoldPriceV2SetId);
    }

    [Fact]
    public void Errors_UnknownIdsThrowOrGiveNothing()
    {
        // Renaming an unknown save throws NullReferenceException, while the reads and writes below
        // give null or false.
        Assert.Throws<NullReferenceException>(() => center.UpdateSaveName(new UpdateSaveNameInput { AddPriceSaveId = "T-NONE", SaveName = "x" }));
        Assert.Null(center.GetMode("T-NOBODY"));
        // T-S2's reference exists, but there is no gold row T-NONE, so nothing is restored.
        Assert.Null(center.RestoreDefault(new RestoreDefaultInput { ClientAddPriceGoldId = "T-NONE" }, center.GetReferenceAddPriceSave("T-S2")));
        Assert.False(center.EnableMode("T-NOBODY", SystemId));
        Assert.False(center.DeleteAddPriceFees("T-NONE"));
        Assert.Null(center.GetAddPriceSaveById(""));
        // GetAddPriceSaveIsSystem gives null for an empty id, 1 for the system save and 0 for
        // another customer's save.
        Assert.Equal(((int?)null, (int?)1, (int?)0), (center.GetAddPriceSaveIsSystem(""), center.GetAddPriceSaveIsSystem(SystemId), center.GetAddPriceSaveIsSystem("T-S2")));
    }
}
