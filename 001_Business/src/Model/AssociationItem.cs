/*
 * Pairs a recognition regular expression with the Latex templates it produces and the slot
 * locations that say which matched token fills each blank in a template.
 * ASMatchItem.ConvertToLatex reads Latexs and Location when filling templates.
 */
using System;
using System.Collections.Generic;

namespace Business.Model
{
    /// <summary>
    /// 联想项
    /// </summary>
    public class AssociationItem
    {
        /// <summary>
        /// 对应的联想正则
        /// </summary>
        public string RegularExpression { get; set; }

        /// <summary>
        /// 该正则表达式对应的latex结果
        /// </summary>
        public List<string> Latexs { get; set; }

        /// <summary>
        /// 被替换的项
        /// </summary>
        public List<int> Location { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="regularExpression">对应的正则</param>
        /// <param name="latexs">latex结果</param>
        /// <param name="location">被替换的项</param>
        public AssociationItem(string regularExpression, List<string> latexs, List<string> location)
        {
            this.RegularExpression = regularExpression;
            this.Latexs = latexs;
            this.Location = new List<int>();

            for (int i = 0; i < location.Count; i++)
            {
                // Each location string is parsed by Convert.ToUInt16, so text that is not a number
                // throws FormatException and a value below 0 or above 65535 throws
                // OverflowException. A null location list throws as well.
                this.Location.Add(Convert.ToUInt16(location[i]));
            }
        }
        /// <summary>
        /// 打印函数
        /// debug专用
        /// </summary>
        public void DebugPrint()
        {
            System.Diagnostics.Debug.WriteLine("RegularExpression: " + RegularExpression + ", Latexs: " + (Latexs == null ? "" : string.Join(" | ", Latexs)) + ", Location: " + string.Join(",", Location));
        }
    }
}
