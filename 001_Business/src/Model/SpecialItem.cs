using System;
using System.Collections.Generic;
using Infrastucture;

namespace Business.Model
{
    /// <summary>
    /// 特殊字符项目
    /// </summary>
    public class SpecialItem
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="key">主要匹配文本</param>
        /// <param name="specialExpression">相关匹配文本</param>
        public SpecialItem(string key, List<string> specialExpression)
        {
            Key = key;
            SpecialExpression = specialExpression;
        }
        /// <summary>
        /// 主要匹配文本
        /// </summary>
        public string Key { get; set; }
        /// <summary>
        /// 相关匹配文本
        /// </summary>
        public List<string> SpecialExpression { get; set; }

    }
    /// <summary>
    /// 特殊字符匹配项
    /// </summary>
    public class SpecialMatchItem : MatchItemBase
    {
        /// <summary>
        /// 是否有关联项
        /// </summary>
        public bool ContextEnable { get; set; }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="latex"></param>
        /// <param name="range"></param>
        /// <param name="sourceText"></param>
        public SpecialMatchItem(string latex, Range range, string sourceText)
        {
            Latex = latex;
            this.Range = range;
            this.SourceText = sourceText;
        }
    }

    /// <summary>
    /// 缺省字符项目类
    /// </summary>
    public class BackupItem : SpecialMatchItem
    {
        /// <summary>
        /// 缺省相关字符
        /// </summary>
        public string BackupWord { set; get; }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="backupWord">2.'用等待替换（缺省）字符</param>
        /// <param name="range">2.4匹配的文字的范围</param>
        /// <param name="sourceText">2.5源文本</param>
        public BackupItem(string backupWord, Range range, string sourceText) : base(null, range, sourceText)
        {
            BackupWord = backupWord;
            Range = range;
            SourceText = sourceText;
        }

        /// <summary>
        /// 获取缺省相关字符
        /// </summary>
        /// <returns></returns>
        public string GetBackupRelatedWord()
        {
            // This always returns null.
            return null;
        }
    }

    /// <summary>
    /// 默认字符项目类
    /// </summary>
    public class StandardItem : SpecialMatchItem
    {
        /// <summary>
        /// 默认字符
        /// </summary>
        public string StandardWord { get; set; }
        /// <summary>
        /// 原字符（待替换）
        /// </summary>
        public string SrcWord { get; set; }
        /// <summary>
        /// 等待替换的新范围
        /// </summary>
        public Model.Range NewRange { get; set; }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="standardWord">1.默认字符/1.不等于</param>
        /// <param name="newRange">2.原文档匹配的新范围</param>
        /// <param name="srcWord">3.原字符（待替换）</param>
        /// <param name="oldRange">4.原文档匹配的原范围（未替换前）</param>
        /// <param name="sourceText">5.源文档内容</param>
        public StandardItem(string standardWord, Range newRange, string srcWord, Range oldRange, string sourceText) : base(null, oldRange, sourceText)
        {
            StandardWord = standardWord;
            NewRange = newRange;
            SrcWord = srcWord;
            Range = oldRange;
            SourceText = sourceText;
        }
    }
}
