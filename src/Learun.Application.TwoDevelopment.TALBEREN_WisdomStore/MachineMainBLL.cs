/*
 * Reads and saves device records (MachineMainEntity) in the database named by the connection
 * WSDataLink. A record can be read by MachineId or by any condition. Saving inserts or updates,
 * chosen by whether a key is passed.
 */
using Learun.DataBase.Repository;
using System;
using System.Linq.Expressions;

namespace Learun.Application.TwoDevelopment.TALBEREN_WisdomStore
{
    /// <summary>
    /// 设备
    /// </summary>
    public class MachineMainBLL
    {
        /// <summary>
        /// Each call builds a new repository, so no connection or state is shared between the
        /// methods or between calls.
        /// </summary>
        private IRepository BaseRepository() => new RepositoryFactory().BaseRepository("WSDataLink");

        /// <summary>
        /// 获取实体
        /// </summary>
        public MachineMainEntity GetEntity(string keyValue)
        {
            return BaseRepository().FindEntity<MachineMainEntity>(t => t.MachineId == keyValue);
        }

        /// <summary>
        /// 通过条件获取实体
        /// </summary>
        public MachineMainEntity GetEntityByField(Expression<Func<MachineMainEntity, bool>> expression)
        {
            return BaseRepository().FindEntity(expression);
        }

        /// <summary>
        /// 保存（新增、修改）
        /// </summary>
        public void SaveEntity(string keyValue, MachineMainEntity entity)
        {
            // A non-empty keyValue means an existing device, so Modify(keyValue) runs and the row
            // is updated. Null or empty means a new device, so Create() runs before Insert.
            if (!string.IsNullOrEmpty(keyValue))
            {
                entity.Modify(keyValue);
                BaseRepository().Update(entity);
            }
            else
            {
                entity.Create();
                BaseRepository().Insert(entity);
            }
        }
    }
}
