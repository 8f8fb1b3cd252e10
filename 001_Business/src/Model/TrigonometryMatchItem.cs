using System;
using Infrastucture;

namespace Business.Model
{
    /// <summary>
    /// 三角函数项
    /// </summary>
    public class TrigonometryItem
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="key">三角函数</param>
        /// <param name="specialExpression">转换之后的latex格式</param>
        public TrigonometryItem(string key, string specialExpression)
        {
            Key = key;
            SpecialExpression = specialExpression;
        }
        /// <summary>
        /// 三角函数
        /// </summary>
        public string Key { get; set; }
        /// <summary>
        /// 转换之后的latex格式
        /// </summary>
        public string SpecialExpression { get; set; }

    }
    public class TrigonometryMatchItem : MatchItemBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="latex">latex数据</param>
        /// <param name="range">文本范围</param>
        /// <param name="sourceText">原始文本</param>
        public TrigonometryMatchItem(string latex, Range range, string sourceText)
        {
            // These set the same three base fields as the other match item types.
            Latex = latex;
            this.Range = range;
            this.SourceText = sourceText;
        }
    }
}
