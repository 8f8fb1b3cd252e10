using System;

namespace Business.Model
{
    /// <summary>
    /// 上下文匹配项
    /// </summary>
    public class ContextMatchItem : MatchItemBase
    {
        /// <summary>
        /// 是否为缺省项
        /// </summary>
        public bool IsBackupItem { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="latex">latex数据</param>
        /// <param name="range">文本范围</param>
        /// <param name="sourceText">原始文本</param>
        public ContextMatchItem(string latex, Range range, string sourceText)
        {
            Latex = latex;
            this.Range = range;
            this.SourceText = sourceText;
        }
    }
}
