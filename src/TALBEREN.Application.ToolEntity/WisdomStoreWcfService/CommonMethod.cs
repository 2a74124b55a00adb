/*
 * Gives any type an extension that copies readable property values onto an existing target by
 * name, keeping only exact type matches.
 */
namespace TALBEREN.Application.ToolEntity.WisdomStoreWcfService
{
    /// <summary>
    /// 公共方法
    /// </summary>
    public static class CommonMethod
    {
        /// <summary>
        /// 对象映射：把 s 中与 t 同名同类型的属性值赋给 t
        /// </summary>
        public static void Mapper<T, S>(this S s, ref T t)
        {
            var sourceType = s.GetType();
            foreach (var tp in typeof(T).GetProperties())
            {
                var sp = sourceType.GetProperty(tp.Name);
                // Missing, unreadable, indexed or differently typed properties are skipped, so an
                // int? source never fills an int target.
                if (sp != null && sp.CanRead && tp.CanWrite && sp.PropertyType == tp.PropertyType && sp.GetIndexParameters().Length == 0)
                {
                    tp.SetValue(t, sp.GetValue(s, null), null);
                }
            }
        }
    }
}
