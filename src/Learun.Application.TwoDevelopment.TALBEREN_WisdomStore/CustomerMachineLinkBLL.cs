/*
 * Reads and saves the links between store accounts and devices in the WSDataLink database. The
 * filtered read passes an expression straight to the repository. The save decides between insert
 * and update from the key that is passed in.
 */
using Learun.DataBase.Repository;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Learun.Application.TwoDevelopment.TALBEREN_WisdomStore
{
    /// <summary>
    /// 门店账号与设备关联
    /// </summary>
    public class CustomerMachineLinkBLL
    {
        /// <summary>
        /// Every call gets a new repository, so the read and the write inside SaveEntity share no
        /// state.
        /// </summary>
        private IRepository BaseRepository() => new RepositoryFactory().BaseRepository("WSDataLink");

        /// <summary>
        /// 通过条件获取列表
        /// </summary>
        public IEnumerable<CustomerMachineLinkEntity> GetEntitysByField(Expression<Func<CustomerMachineLinkEntity, bool>> expression)
        {
            return BaseRepository().FindList(expression);
        }

        /// <summary>
        /// 保存（新增、修改）
        /// </summary>
        public void SaveEntity(string keyValue, CustomerMachineLinkEntity entity)
        {
            // A null or empty keyValue means insert. Any other value means update of the row with
            // that key.
            if (!string.IsNullOrEmpty(keyValue))
            {
                // Modify has to run first, because it puts keyValue into the entity's key that
                // Update uses.
                entity.Modify(keyValue);
                BaseRepository().Update(entity);
            }
            else
            {
                // Create generates the key and creation date that Insert then writes.
                entity.Create();
                BaseRepository().Insert(entity);
            }
        }
    }
}
