namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 门店的价格机制（老设置的费率信息）：方案的每个金种加价，带克重区间与客户
    /// </summary>
    public class AllPriceMechanismList : AllPriceMechanismModel
    {
    }
}
