/**
 * @file LogData.cs
 * @brief 与发送日志相关的数据
 * @date 2017/04/01
 * @version V1.0.0
 */
namespace MyJsonClasses
{
    /// <summary>
    /// Holds one log event's four values; the shorter constructors fill the missing ones with empty
    /// strings and a zero duration.
    /// </summary>
    public class LogData
    {
        public string logEvent; // 当前事件
        public string logLabel; // 事件标签
        public string logID; // 事件相关联的ID信息
        public long logDuration; // 用户观看时长

        public LogData(string levent)
        {
            logEvent = levent;
            logLabel = string.Empty;
            logID = string.Empty;
            logDuration = 0;
        }

        public LogData(string levent, string label)
        {
            logEvent = levent;
            logLabel = label;
            logID = string.Empty;
            logDuration = 0;
        }

        /// <summary>
        /// The info pages use this form with a zero duration.
        /// </summary>
        public LogData(string levent, string label, string id, long duration)
        {
            logEvent = levent;
            logLabel = label;
            logID = id;
            logDuration = duration;
        }

        public override string ToString()
        {
            // Example: new LogData("a", "b") prints [onLogEvent(a, b, , 0): ].
            return string.Format("[onLogEvent({0}, {1}, {2}, {3}): ]",
                logEvent, logLabel, logID, logDuration);
        }
    }
}
