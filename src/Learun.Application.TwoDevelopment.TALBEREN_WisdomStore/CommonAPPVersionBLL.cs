/*
 * Returns the newest app version row that matches a caller-supplied filter, where newest is judged
 * by creation time.
 */
using Learun.DataBase.Repository;
using System;
using System.Linq;
using System.Linq.Expressions;

namespace Learun.Application.TwoDevelopment.TALBEREN_WisdomStore
{
    /// <summary>
    /// APP版本
    /// </summary>
    public class CommonAPPVersionBLL
    {
        /// <summary>
        /// 符合条件的最新一条（按创建时间）
        /// </summary>
        public CommonAPPVersionEntity GetTopOneEntity(Expression<Func<CommonAPPVersionEntity, bool>> expression)
        {
            // Sorting by CreateDate descending puts rows with a null CreateDate last. Null is
            // returned when nothing matches.
            return new RepositoryFactory().BaseRepository("WSDataLink").FindList(expression).OrderByDescending(t => t.CreateDate).FirstOrDefault();
        }
    }
}
