/*
 * Builds a keyword definition from a string list with the text first and a KeyWordType name
 * second, and wraps such a definition with its matched range to form a KeyWordMatchItem. Type
 * names are checked against the enum before parsing, and a bad name is reported as a debug message
 * rather than thrown.
 */
using System;
using System.Collections.Generic;
using Infrastucture;
using Newtonsoft.Json;

namespace Business.Model
{
    /// <summary>
    /// 关键字项
    /// </summary>
    public class KeyWordItem
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="keyWordList">关键字List</param>
        public KeyWordItem(List<string> keyWordList)
        {
            // A null list leaves KeyWordString null and Type at its default value.
            if (keyWordList == null)
            {
                return;
            }
            // The list needs at least two entries; a shorter one throws
            // ArgumentOutOfRangeException here or on the next line.
            this.KeyWordString = keyWordList[0].Trim();

            //检查属性是否出错
            if (CheckType(keyWordList[1].Trim()))
            {
                this.Type = (KeyWordType)System.Enum.Parse(typeof(KeyWordType), keyWordList[1].Trim());
            }
            else
            {
                // On a rejected name Type keeps its default and construction still completes.
                Infrastucture.EventNames.TrackedMessage msg = new Infrastucture.EventNames.TrackedMessage("KeyWord Plist exist wrong item，please check！", Infrastucture.EventNames.MessageType.Debug);
                Infrastucture.EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<Infrastucture.EventNames.SendMessageEvent>().Publish(msg);
            }
        }
        /// <summary>
        /// 关键字
        /// </summary>
        /// 
        public string KeyWordString { get; set; }

        /// <summary>
        /// 关键字类型
        /// </summary>
        public KeyWordType Type { get; set; }

        /// <summary>
        /// 类型核查
        /// </summary>
        /// <param name="targetType">待核查的类型</param>
        /// <returns>返回核查结果表示是否符合</returns>
        protected bool CheckType(string targetType)
        {
            // Comparison is exact and case-sensitive against enum names, and None is skipped. So
            // the text "None", or a numeric string such as "1", is rejected even though Enum.Parse
            // would accept it.
            foreach (object val in System.Enum.GetValues(typeof(KeyWordType)))
            {
                string name = System.Enum.GetName(typeof(KeyWordType), val);
                //筛选名为None的类型
                if (name == "None")
                {
                    continue;
                }
                if (name == targetType)
                {
                    return true;
                }
            }
            return false;
        }
    }
    /// <summary>
    /// 关键字匹配项
    /// </summary>
    public class KeyWordMatchItem : MatchItemBase
    {
        /// <summary>
        /// 关键字
        /// </summary>
        public KeyWordItem KeyItem { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="keyWordItem"></param>
        /// <param name="range"></param>
        /// <param name="sourceText"></param>
        public KeyWordMatchItem(KeyWordItem keyWordItem, Range range, string sourceText)
        {
            KeyItem = keyWordItem;
            this.Range = range;
            SourceText = sourceText;
        }
    }
}
