/*
 * Runs one client session against the store service. It logs in, then uses the returned customer
 * id to read the shop search settings, a two-row first page of products, and the customer's
 * pricing schemes. The customer id from the login reply is the only state carried between the
 * later calls. Nothing after the login runs unless the reply carries data.
 */
using System;
using System.Linq;
using Learun.Util;
using TALBEREN.Application.ToolEntity.WisdomStoreWcfService;
using TALBEREN.Application.ToolService.WisdomStoreWcfService;
using TALBEREN.Application.ToolService.WisdomStoreWcfService.Client;

// What a WCF service of the store does for a client: log in, read the shop's search settings, list a page of
// products, and list the customer's pricing schemes.
class Program
{
    static void Main()
    {
        // The login reply is printed before the null check, so its code and message show even when
        // it carries no data.
        var login = new CustomerMain().CustomerLogin(new ReqCustomerLogin { LoginName = "demo_shop", LoginPassword = "demo123" });
        Console.WriteLine($"login: {login.Code} {login.Msg}, customer {login.Data?.CustomerId}, token lives {login.Data?.ExpireTime}s");
        // A failed login leaves Data null, and every later call needs the customer id from it.
        if (login.Data == null) return;
        string customerId = login.Data.CustomerId;

        var center = new DataCenter();
        // The query goes as a JSON string with a single CustomerId property.
        foreach (var setting in center.GetShopSearchSetting(new { CustomerId = customerId }.ToJson()))
            Console.WriteLine($"shop setting: category {setting.CategoryId}, price mechanism {setting.PriceMechanismId}");

        // Asks for the first page of two rows, sorted by SortCode in ascending order.
        var page = new Pagination { rows = 2, page = 1, sidx = "SortCode", sord = "ASC" };
        var products = center.GetProductList(page, new ProductSearch { CustomerId = customerId }).ToList();
        // page.total and page.records are read only after GetProductList has run with this same
        // Pagination object.
        Console.WriteLine($"products: page {page.page} of {page.total}, {page.records} in all");
        foreach (var p in products)
            Console.WriteLine($"  {p.GoodsNo} {p.Title}: {p.StockQuantity} in stock, {p.SellPrice} yuan, tags {p.TagsStr}");

        foreach (var save in new PriceMechanismCenter().GetAddPriceSave(customerId).Result)
            Console.WriteLine($"pricing scheme: {save.SaveName} ({save.AddPriceSaveId})");
    }
}
