/*
 * Holds a start and a length within a source text and classifies how two such spans relate. The
 * result is always read from range1's side: Contain means range1 covers range2, and BeContained
 * means the reverse.
 */
using System;

namespace Business.Model
{
    /// <summary>
    /// 匹配的文字的范围
    /// </summary>
    public class Range
    {
        /// <summary>
        /// 匹配的文字的范围开始
        /// </summary>
        public int Location;

        /// <summary>
        /// 匹配的文字的范围长度
        /// </summary>
        public int Length;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="location">匹配的文字的范围开始</param>
        /// <param name="length">匹配的文字的范围长度</param>
        public Range(int location, int length)
        {
            this.Location = location;
            this.Length = length;
        }
        /// <summary>
        /// 比较两个range的相交情况
        /// </summary>
        /// <param name="range1">第一个Range</param>
        /// <param name="range2">第二个Range</param>
        /// <returns>枚举RangeRelation，表示两个range的关系</returns>
        public static RangeRelation GetRangeRelation(Range range1, Range range2)
        {
            // With the same start, length decides: (5,3) vs (5,3) is Equal, (5,4) vs (5,2) is
            // Contain, and (5,0) vs (5,3) is BeContained.
            if (range1.Location == range2.Location)
            {
                if (range1.Length == range2.Length)
                {
                    return RangeRelation.Equal;
                }
                else if (range1.Length > range2.Length)
                {
                    return RangeRelation.Contain;
                }
                else if (range1.Length < range2.Length)
                {
                    return RangeRelation.BeContained;
                }
            }
            else if (range1.Location > range2.Location)
            {
                // Here range2 starts first. (6,2) vs (2,4) has range2 ending at 6, touching but
                // not crossing, so NoRelation; (6,4) vs (2,6) ends inside, so Overlap; (6,2) vs
                // (2,8) ends past 8, so BeContained.
                if (range2.Location + range2.Length <= range1.Location)
                {
                    return RangeRelation.NoRelation;
                }
                else if (range2.Location + range2.Length > range1.Location && range2.Location + range2.Length < range1.Location + range1.Length)
                {
                    return RangeRelation.Overlap;
                }
                else if (range2.Location + range2.Length >= range1.Location + range1.Length)
                {
                    return RangeRelation.BeContained;
                }
            }
            else
            {
                // Here range1 starts first, mirrored: (2,5) vs (4,2) ends at 7, past 6, so
                // Contain; (2,3) vs (4,5) ends at 5, inside, so Overlap.
                if (range1.Location + range1.Length <= range2.Location)
                {
                    return RangeRelation.NoRelation;
                }
                else if (range1.Location + range1.Length > range2.Location && range1.Location + range1.Length < range2.Location + range2.Length)
                {
                    return RangeRelation.Overlap;
                }
                else if (range1.Location + range1.Length >= range2.Location + range2.Length)
                {
                    return RangeRelation.Contain;
                }
            }
            return RangeRelation.None;
        }
    }
}
