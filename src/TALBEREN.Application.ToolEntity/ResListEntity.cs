/*
 * Defines a list response envelope that carries a code, a message, a data payload and a record
 * count. Create marks it as a success.
 */
using Learun.Util;

namespace TALBEREN.Application.ToolEntity
{
    /// <summary>
    /// 接口返回（列表数据）
    /// </summary>
    public class ResListEntity<T>
    {
        public EnumCode Code { get; set; }
        public string Msg { get; set; }
        public T Data { get; set; }
        /// <summary>记录数</summary>
        public int RecordCount { get; set; }

        /// <summary>
        /// Sets Success and an empty message only. Neither Data nor RecordCount is changed.
        /// </summary>
        public ResListEntity<T> Create()
        {
            this.Code = EnumCode.Success;
            this.Msg = "";
            return this;
        }
    }
}
