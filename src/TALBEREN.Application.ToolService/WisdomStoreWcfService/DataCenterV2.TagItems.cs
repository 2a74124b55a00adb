/*
 * Adds two overloads to DataCenterV2 that fetch global tag items for either search type. Each call
 * creates a new DataCenter, passes the optional repository through as given and returns that
 * result unchanged.
 */
using TALBEREN.Application.ToolEntity.WisdomStoreWcfService;
using Learun.DataBase.Repository;
using System.Collections.Generic;

namespace TALBEREN.Application.ToolService.WisdomStoreWcfService
{
    public partial class DataCenterV2
    {
        /// <summary>
        /// 全局的标签子项（与第一版 DataCenter 相同）
        /// </summary>
        public IEnumerable<PlusTagItems> GetGlobalTagItemList(ProductSearch data, IRepository db = null)
        {
            return new DataCenter().GetGlobalTagItemList(data, db);
        }

        /// <summary>
        /// 全局的标签子项（与第一版 DataCenter 相同）
        /// </summary>
        public IEnumerable<PlusTagItems> GetGlobalTagItemList(InlayProductSearch data, IRepository db = null)
        {
            return new DataCenter().GetGlobalTagItemList(data, db);
        }
    }
}
