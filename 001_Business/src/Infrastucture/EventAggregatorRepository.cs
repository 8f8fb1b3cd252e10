/*
 * One instance is created when the type is first used, and the private constructor keeps it the
 * only one, so every GetInstance caller publishes and subscribes on the same EventAggregator, as
 * NodeRepository does with save errors.
 */
using Microsoft.Practices.Prism.Events;

namespace Infrastucture
{
    /// <summary>
    /// 全局唯一的事件聚合器
    /// </summary>
    public class EventAggregatorRepository
    {
        private static readonly EventAggregatorRepository instance = new EventAggregatorRepository();

        public readonly EventAggregator eventAggregator = new EventAggregator();

        private EventAggregatorRepository()
        {
        }

        public static EventAggregatorRepository GetInstance()
        {
            return instance;
        }
    }
}
