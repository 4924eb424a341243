/*
 * Converts an array of Guid strings to Guids in the same order.
 */
using System;

namespace JALSALIA.Members
{
    /// <summary>
    /// 成员标识的转换
    /// </summary>
    public static class ID
    {
        /// <summary>
        /// 将字符串表示的标识(可带大括号)转换为标识数组
        /// </summary>
        /// <param name="ids">字符串表示的标识</param>
        /// <returns>返回标识数组</returns>
        public static Guid[] GetIdArrayByStringArray(string[] ids)
        {
            Guid[] result = new Guid[ids.Length];
            for (int i = 0; i < ids.Length; i++)
            {
                // A malformed entry throws FormatException and a null entry throws
                // ArgumentNullException, which aborts the whole conversion.
                result[i] = new Guid(ids[i]);
            }
            return result;
        }
    }
}
