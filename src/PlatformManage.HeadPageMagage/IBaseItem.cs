using System.Xml.Linq;

namespace PlatformManage.HeadPageMagage
{
    /// <summary>
    /// 桌面栏目
    /// </summary>
    public interface IBaseItem
    {
        /// <summary>
        /// 栏目标题
        /// </summary>
        string Title { get; }

        /// <summary>
        /// 获取数据源
        /// </summary>
        /// <param name="parameter">记录主类型</param>
        /// <param name="amount">记录条数</param>
        XElement GetDataElement(string parameter, int amount);

        /// <summary>
        /// 获得节点表
        /// </summary>
        XElement GetListDescribe();
    }
}
