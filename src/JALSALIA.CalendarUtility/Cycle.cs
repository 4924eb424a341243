namespace JALSALIA.CalendarUtility
{
    /// <summary>
    /// 每周的一个工作时段，以自周一 00:00 起的分钟数表示
    /// </summary>
    public class Cycle
    {
        public Cycle(int startPoint, int endPoint)
        {
            StartPoint = startPoint;
            EndPoint = endPoint;
        }

        /// <summary>
        /// 开始点（分钟）
        /// </summary>
        public int StartPoint { get; private set; }

        /// <summary>
        /// 结束点（分钟）
        /// </summary>
        public int EndPoint { get; private set; }
    }
}
