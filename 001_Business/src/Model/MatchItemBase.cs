/*
 * Base of the match item classes. It holds the Latex result, the source text, a Range into that
 * text, scoring values and a parent/child tree of sub-items. Sub-items take their parent's
 * SourceText when added, so all Ranges in one tree index the same string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastucture;

namespace Business.Model
{
    /// <summary>
    /// 表达成Latex格式的一个表达式以及它的信息
    /// </summary>
    public class MatchItemBase
    {
        /// <summary>
        /// 该表达式的Latex格式(适用于只有一个Latex的情况)
        /// </summary>
        public string Latex { get; set; }

        /// <summary>
        /// 该表达式对应的原始文本(均用于恢复文本时)
        /// </summary>
        public string SourceText { get; set; }

        /// <summary>
        /// 该表达式的类型
        /// 3.6有两个
        /// </summary>
        public int SpecialTypeNum { get; set; }

        /// <summary>
        /// 该表达式的优先度
        /// </summary>
        public int RecommendValue { get; set; }

        /// <summary>
        /// 数学情况下的最大优先度类型
        /// </summary>
        public int MaxType { get; set; }

        /// <summary>
        /// 匹配文本的区域
        /// </summary>
        public Range Range { get; set; }

        /// <summary>
        /// 上级MatchItem
        /// </summary>
        public MatchItemBase ParentMatchItem { get; set; }

        /// <summary>
        /// 下属的MatchItem项
        /// </summary>
        public List<MatchItemBase> SubMatchItems { get; set; }

        /// <summary>
        /// 添加下属项
        /// </summary>
        /// <param name="subMatchItem">下属项</param>
        public void AddSubMatchItem(MatchItemBase subMatchItem)
        {
            // The child's SourceText is overwritten with this item's. SubMatchItems must already
            // be a list, since this class leaves it null and the call then throws. Duplicates are
            // found by reference, so adding the same object twice keeps one entry.
            subMatchItem.ParentMatchItem = this;
            subMatchItem.SourceText = this.SourceText;
            if (!this.SubMatchItems.Contains(subMatchItem))
            {
                this.SubMatchItems.Add(subMatchItem);
            }
        }
        /// <summary>
        /// 克隆函数
        /// </summary>
        /// <returns></returns>
        public virtual MatchItemBase Clone()
        {
            MatchItemBase rtnItem = new MatchItemBase();
            rtnItem.SourceText = SourceText;
            rtnItem.Latex = Latex;
            rtnItem.SpecialTypeNum = SpecialTypeNum;
            rtnItem.RecommendValue = RecommendValue;
            rtnItem.MaxType = MaxType;
            // Range is copied into a new object, and a null Range throws here.
            rtnItem.Range = new Range(Range.Location, Range.Length);
            // ParentMatchItem is shared, not cloned. The cloned sub-items also keep pointing at
            // the original parent, because each of their clones copies this reference too.
            rtnItem.ParentMatchItem = this.ParentMatchItem;
            // Sub-items are deep-cloned into a new list.
            rtnItem.SubMatchItems = SubMatchItems == null ? null : new List<MatchItemBase>();
            if (SubMatchItems != null)
                SubMatchItems.ForEach(item => rtnItem.SubMatchItems.Add(item.Clone()));
            return rtnItem;
        }
    }
}
