-- The rows that the example program reads: one shop account (password demo123), its search setting, three products
-- (one of another price mechanism, which the setting doesn't show), and two pricing schemes.
SET search_path = dbo, public;
DELETE FROM Store_CustomerMain WHERE StoreCustomerId LIKE 'DEMO-%';
DELETE FROM Store_ClientShopSearch WHERE CustomerShopSearchId LIKE 'DEMO-%';
DELETE FROM Product_ProductMain WHERE ProductId LIKE 'DEMO-%';
DELETE FROM TalberenZJ_ClientV2AddPriceSave WHERE AddPriceSaveId LIKE 'DEMO-%';

-- LoginPassword: MD5 of the DES of the password with the account's PassKey, as the login checks it
INSERT INTO Store_CustomerMain (StoreCustomerId, CustomerId, LoginName, LoginPassword, PassKey, UserName, Nickname)
VALUES ('DEMO-SC1', 'DEMO-C1', 'demo_shop', 'b23540388cfb1149a2673b5eb2e16497', 'demokey1', '演示店主', '演示');

INSERT INTO Store_ClientShopSearch (CustomerShopSearchId, CustomerId, CategoryId, PriceMechanismId, PriceAddMark, GoldWeightMark, SortCode, EnabledMark)
VALUES ('DEMO-S1', 'DEMO-C1', 3, 'A73521E7-3150-4AD2-AE38-D6B247EE909A', 1, 0, 1, 1);

INSERT INTO Product_ProductMain (ProductId, GoodsNo, Title, ImgUrl, PriceMechanismId, GoldTypeId, GoldTypeName, CategoryId, CategoryName,
    ScmEnCode, MinWeight, MaxWeight, StockNums, LockStockNums, FineMark, TopMark, MainStoneMark, SpecialMark, SalePrice, SaleFeePrice,
    SaleOtherFeePrice, SortCode, OrderCount, DeleteMark, EnabledMark, AccessoriesMark, CreateDate) VALUES
('DEMO-P1', 'GF001', '古法手镯', 'gf001.jpg', 'A73521E7-3150-4AD2-AE38-D6B247EE909A', 'DEMO-GT1', '足金', 'DEMO-K1', '手镯', 'ZYC', 20, 22, 5, 1, 1, 0, 0, 0, 9800, 30, 10, 1, 12, 0, 1, 0, now()),
('DEMO-P2', 'GF002', '古法戒指', 'gf002.jpg', 'A73521E7-3150-4AD2-AE38-D6B247EE909A', 'DEMO-GT1', '足金', 'DEMO-K2', '戒指', 'SZ01', 3, 4, 2, 0, 0, 1, 0, 0, 1500, 25, 5, 2, 3, 0, 1, 0, '2024-01-01'),
('DEMO-P3', 'K18001', '18K项链', 'k18001.jpg', '1530CF85-E418-446A-B09F-353936CB6ECA', 'DEMO-GT2', 'AU750', 'DEMO-K3', '项链', 'SZ01', 2, 3, 4, 0, 0, 0, 0, 0, 900, 40, 0, 3, 0, 0, 1, 0, now());

INSERT INTO TalberenZJ_ClientV2AddPriceSave (AddPriceSaveId, CustomerId, SaveName, SystemMark, EnabledMark, CreateDate) VALUES
('DEMO-APS0', '0', '系统方案', 1, 1, now()),
('DEMO-APS1', 'DEMO-C1', '门店方案', 0, 1, now());
