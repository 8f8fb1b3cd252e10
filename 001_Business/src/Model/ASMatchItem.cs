/*
 * Turns one recognised expression into Latex. ConvertToLatex splits MatchText into operand tokens
 * with a regex, replaces each token's text with the Latex of any sub-items whose ranges fall
 * inside it, then fills the blank slots of the AssociationItem templates through
 * ParseLatexWithVector or ParseLatexWithoutVector. Range holds absolute positions in SourceText,
 * so token offsets inside MatchText are shifted by Range.Location before they are compared with
 * sub-item ranges. A single result lands in Latex and several land in SubLatexs. A failure is
 * published as an error message rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Business.Model
{
    /// <summary>
    /// 表达成Latex格式的一个完整表达式以及它的信息
    /// </summary>
    public class ASMatchItem : MatchItemBase
    {
        /// <summary>
        /// 原表达式
        /// </summary>
        public string MatchText { get; set; }

        /// <summary>
        /// 原表达式通过正则处理成ListString数组形式
        /// </summary>
        public List<string> SubLatexs { get; set; }

        /// <summary>
        /// 该联想项的完整表达式以及它的信息
        /// </summary>
        public AssociationItem AssociationItem { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="matchText">原表达式</param>
        /// <param name="range">位置</param>
        /// <param name="sourceText">原始文本</param>
        public ASMatchItem(string matchText, Range range, string sourceText)
        {
            // SubMatchItems starts as an empty list so AddSubMatchItem can be called at once;
            // AssociationItem is still null and has to be set before ConvertToLatex.
            MatchText = matchText;
            this.SourceText = sourceText;
            this.Range = range;
            this.SubMatchItems = new List<MatchItemBase>();
        }
        public override MatchItemBase Clone()
        {
            // The clone shares the same Range object and AssociationItem and starts with an empty
            // SubMatchItems list. It does not carry Latex, ParentMatchItem or the scoring values.
            ASMatchItem clone = new ASMatchItem(MatchText, Range, SourceText);
            clone.MatchText = MatchText;
            // SubLatexs stays null until ConvertToLatex has produced more than one result.
            clone.SubLatexs = this.SubLatexs?.ToList();
            clone.AssociationItem = this.AssociationItem;
            return clone;
        }
        /// <summary>
        /// 该MatchItem转换为Latex格式
        /// </summary>
        /// <param name="isVector">是否当前表达式的类型为向量</param>
        public void ConvertToLatex(bool isVector)
        {
            // Any exception inside, for example from a null AssociationItem or an empty template
            // list, is caught below, leaving Latex and SubLatexs as they were.
            try
            {
                List<string> combinedLatexList = new List<string>();
                string matchedString = MatchText;
                List<string> regularItems = this.AssociationItem.Latexs;

                // Tokens are runs of ASCII letters, digits, Chinese digits, parentheses, dots, '!'
                // and apostrophes. When the text holds "!=" the '!' is dropped from the class, so
                // "a!=b" yields tokens "a" and "b" instead of "a!" and "b".
                string replacePattern = @"[a-z0-9A-Z零一二三四五六七八九().!']+";
                if (matchedString.Contains("!="))
                {
                    replacePattern = @"[a-z0-9A-Z零一二三四五六七八九().']+";
                }
                Regex regexToReplace = new Regex(replacePattern);
                var matches = regexToReplace.Matches(matchedString);
                List<string> combinedReplaceStringList = new List<string>();
                List<string> replaceStrings = new List<string>();
                //child-match
                int subMatchItemsCount = 0;
                // subMatchItemsCount is a cursor into SubMatchItems that is shared across tokens,
                // which assumes sub-items are stored in ascending Location order. Once the cursor
                // has passed the last sub-item, tokens fall through to the plain branch that uses
                // the token itself.
                foreach (Match item in matches)
                {
                    string replaceString = matchedString.Substring(item.Index, item.Length);
                    // replaceStrings keeps the translated plain tokens so the vector path can tell
                    // which slot values are bare operands.
                    replaceString = TranslateChineseNum2ArabNum(replaceString);
                    string combinedReplaceString = null;
                    replaceStrings.Add(replaceString);
                    // The token position is shifted into SourceText coordinates: a token at index
                    // 2 of a match starting at 10 becomes (12, length).
                    Range replaceItemRange = new Range((item.Index + this.Range.Location), item.Length);
                    //用来组织最终的公式
                    if (this.SubMatchItems?.Count > 0 && this.SubMatchItems.Count > subMatchItemsCount)
                    {
                        //计算出该平铺区域最终的结果
                        MatchItemBase ancestorItem = new MatchItemBase();
                        if (this.SubMatchItems[subMatchItemsCount].Range.Location == replaceItemRange.Location)
                        {
                            //相当于第一个元素
                            // Its Latex and Range are copied, so the sub-item itself stays unchanged.
                            ancestorItem.Latex = this.SubMatchItems[subMatchItemsCount].Latex;
                            ancestorItem.Range = this.SubMatchItems[subMatchItemsCount].Range;
                            subMatchItemsCount++;
                        }
                        //由其他字段替换之后
                        else if (Range.GetRangeRelation(replaceItemRange, this.SubMatchItems[subMatchItemsCount].Range) == RangeRelation.Contain
                            || Range.GetRangeRelation(replaceItemRange, this.SubMatchItems[subMatchItemsCount].Range) == RangeRelation.Equal)
                        {
                            // The token starts before the sub-item, so the leading raw text is
                            // copied first: token (10,6) with a sub-item at 13 copies
                            // SourceText[10..13) and gives range (10,3). The cursor is not
                            // advanced, so the loop below picks this sub-item up.
                            int length = this.SubMatchItems[subMatchItemsCount].Range.Location - (item.Index + this.Range.Location);
                            string latex = this.SourceText.Substring(item.Index + this.Range.Location, length);
                            ancestorItem.Latex += latex;
                            ancestorItem.Range = new Model.Range(this.Range.Location + item.Index, length);
                        }
                        //没有
                        else
                        {
                            // The current sub-item is not inside this token, so the raw source
                            // text is used; this is the untranslated text, not replaceString.
                            string latex = this.SourceText.Substring(replaceItemRange.Location, replaceItemRange.Length);
                            ancestorItem.Latex += latex;
                            ancestorItem.Range = replaceItemRange;
                        }
                        //计算出该部分结果的latex
                        for (int i = subMatchItemsCount; i < this.SubMatchItems.Count; i++)
                        {
                            // The loop appends every following sub-item that lies inside the
                            // token, bridging any gap with source text. For example, ancestor
                            // (10,3) and sub-item (14,2) copy SourceText[13] and then the
                            // sub-item's Latex, giving (10,6). The first sub-item outside the
                            // token stops the loop and becomes the cursor for the next token.
                            if (Range.GetRangeRelation(replaceItemRange, this.SubMatchItems[i].Range) == RangeRelation.Contain)
                            {
                                //计算是否有空隙
                                if (ancestorItem.Range.Location + ancestorItem.Range.Length == this.SubMatchItems[i].Range.Location)
                                {
                                    ancestorItem.Latex += SubMatchItems[i].Latex;
                                    ancestorItem.Range = new Model.Range(ancestorItem.Range.Location, ancestorItem.Range.Length + SubMatchItems[i].Range.Length);
                                }
                                else
                                {
                                    int length = SubMatchItems[i].Range.Location - (ancestorItem.Range.Location + ancestorItem.Range.Length);

                                    string latex = this.SourceText.Substring(ancestorItem.Range.Location + ancestorItem.Range.Length, length);
                                    ancestorItem.Latex += latex;
                                    ancestorItem.Latex += SubMatchItems[i].Latex;
                                    ancestorItem.Range = new Model.Range(ancestorItem.Range.Location, length + ancestorItem.Range.Length + SubMatchItems[i].Range.Length);
                                }
                            }
                            else
                            {
                                subMatchItemsCount = i;
                                break;
                            }
                        }
                        //需要补齐剩余部分
                        if (ancestorItem.Range.Location - Range.Location != item.Index
                            || ancestorItem.Range.Length != item.Length)
                        {
                            // If the built range stops short of the token's end, the remaining
                            // source characters are appended: token (10,6) with ancestor (10,4)
                            // appends SourceText[14..16). The copy is skipped when SourceText is
                            // too short.
                            int ndx = ancestorItem.Range.Location + ancestorItem.Range.Length;
                            int len = item.Length - ancestorItem.Range.Length;
                            if (!String.IsNullOrEmpty(this.SourceText) && this.SourceText.Length >= (ndx + len))
                            {
                                string latex = this.SourceText.Substring(ndx, len);
                                ancestorItem.Latex += latex;
                            }

                        }
                        combinedReplaceString = ancestorItem.Latex;
                        if (combinedReplaceString != null)
                            combinedReplaceStringList.Add(combinedReplaceString);
                    }
                    else
                    {
                        combinedReplaceString = replaceString;
                        combinedReplaceStringList.Add(combinedReplaceString);
                    }
                }

                // With no tokens the first template is used unchanged; an empty template list
                // throws and is reported by the catch.
                if (combinedReplaceStringList.Count == 0)
                {
                    combinedLatexList.Add(regularItems[0]);
                    Latex = combinedLatexList[0];
                    return;
                }
                else if (isVector)
                {
                    // Each token becomes a one-element group, so CombineGroups returns a single
                    // combination equal to the token list: [a, b] becomes [[a], [b]] and then [[a,
                    // b]].
                    combinedLatexList = this.ParseLatexWithVector(AssociationItem.Latexs, this.CombineGroups(combinedReplaceStringList.Select(p => new List<string> { p }).ToList()), AssociationItem.Location, false, replaceStrings);
                }
                else
                {
                    combinedLatexList = this.ParseLatexWithoutVector(AssociationItem.Latexs, combinedReplaceStringList, AssociationItem.Location, false);
                }

                // An empty result list is stored in SubLatexs and leaves Latex untouched.
                if (combinedLatexList.Count == 1)
                    Latex = combinedLatexList[0];
                else
                    SubLatexs = combinedLatexList;
            }
            catch (Exception ex)
            {
                Infrastucture.EventNames.TrackedMessage msg = new Infrastucture.EventNames.TrackedMessage("string to formula error！", Infrastucture.EventNames.MessageType.Error, ex);
                Infrastucture.EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<Infrastucture.EventNames.SendMessageEvent>().Publish(msg);
            }
        }
        /// <summary>
        /// Marker substituted into any "{ }" left in a filled template, so an unfilled slot stays
        /// visible in the output.
        /// </summary>
        private static char replaceChar = '\u2B1A';
        /// <summary>
        /// 组合替换（不包含向量）
        /// </summary>
        /// <param name="combineLatexs"></param>
        /// <param name="combinedReplaceStringList"></param>
        /// <param name="latexLocation"></param>
        /// <param name="isTrigonometric"></param>
        /// <returns></returns>
        List<string> ParseLatexWithoutVector(List<string> combineLatexs, List<string> combinedReplaceStringList, List<int> latexLocation, bool isTrigonometric)
        {
            // Fills each template's blank slots, where a slot is a space character and
            // latexLocation[k] names which replace string fills the k-th slot. Results are emitted
            // only when the target is index 0 with one location, or index 1 with several. A slot
            // aimed at index 2 or above is filled but adds no result by itself.
            List<string> strings = new List<string>();

            // Short lists are padded with spaces on the caller's own list: locations [0, 1] with
            // one token give [tok, " "], and the braces around the padded slot later become the
            // marker. More tokens than locations yields no results.
            if (combinedReplaceStringList.Count < latexLocation.Count)
            {
                int upNumber = latexLocation.Count - combinedReplaceStringList.Count;
                for (int i = 0; i < upNumber; i++)
                {
                    //target replace string  
                    combinedReplaceStringList.Add(" ");
                }
            }
            else if (combinedReplaceStringList.Count > latexLocation.Count)
            {
                return strings;
            }

            bool breakflag = false;
            foreach (string regularItem in combineLatexs)
            {
                int index = 0;
                string subString = regularItem;
                // heldResults keeps the slot-0 results until slot 1 is filled.
                List<string> heldResults = new List<string>();
                if (breakflag)
                {
                    break;
                }
                for (int replaceStringIndex = 0; replaceStringIndex < combinedReplaceStringList.Count; replaceStringIndex++)
                {
                    // index counts slots across all passes of one template. Once it reaches
                    // latexLocation.Count, a space still present in a later pass, such as one
                    // inserted as padding, sets breakflag and stops this pass and all later
                    // templates.
                    int occupyIndex = 0;
                    //subString used to match replace_string
                    for (int i = 0; i < subString.Length; i++)
                    {
                        string character = subString.Substring(i, 1);
                        if (character.Equals(" "))
                        {
                            // Slots beyond the number of locations fall back to replace string 0.
                            int targetIndex = 0;
                            if (occupyIndex < latexLocation.Count)
                            {
                                targetIndex = latexLocation[occupyIndex];
                            }

                            string replaceString = combinedReplaceStringList[targetIndex];
                            //超出
                            if (index >= latexLocation.Count)
                            {
                                breakflag = true;
                                break;
                            }

                            StringBuilder filledTemplate = new StringBuilder(subString);
                            filledTemplate.Replace(character, replaceString, i, 1);
                            subString = filledTemplate.ToString();

                            // Trace with template "{ }+{ }", locations [0, 1] and tokens [a, b]:
                            // the first slot gives "{a}+{ }", which is held. The second gives
                            // "{a}+{b}", which is added once for each held result, here once.
                            if (targetIndex == 0)
                            {
                                if (latexLocation.Count == 1)
                                {
                                    if (subString.Contains("{ }"))
                                    {
                                        subString = filledTemplate.Replace("{" + character + "}", "{" + replaceChar.ToString() + "}").ToString();
                                    }
                                    strings.Add(subString);
                                }
                                else
                                {
                                    //when latex location has more one，save for next step
                                    heldResults.Add(subString);
                                }
                            }
                            //保存下一个替换串的结果，用于下一次match
                            else if (targetIndex == 1)
                            {
                                foreach (string item in heldResults)
                                {
                                    if (subString.Contains("{ }"))
                                    {
                                        subString = filledTemplate.Replace("{" + character + "}", "{" + replaceChar.ToString() + "}").ToString();
                                    }
                                    strings.Add(subString);
                                }
                            }
                            index++;
                            occupyIndex++;
                        }
                    }
                }
            }

            return strings;
        }
        /// <summary>
        /// 组合替换
        /// </summary>
        /// <param name="groups"></param>
        /// <returns></returns>
        private List<List<string>> CombineGroups(List<List<string>> groups)
        {
            // Cartesian product of the groups in index order, with the first group varying
            // slowest: [[a, b], [x, y, z]] gives 6 combinations, (a,x), (a,y), (a,z), (b,x),
            // (b,y), (b,z). An empty outer list returns null and an empty inner group gives no
            // combinations.
            if (groups.Count == 0)
            {
                return null;
            }

            int groupCount = 1;
            for (int i = 0; i < groups.Count; i++)
            {
                groupCount *= groups[i].Count;
            }

            List<List<string>> combinedGroups = new List<List<string>>();
            for (int i = 0; i < groupCount; i++)
            {
                List<string> subGroup = new List<string>();
                for (int j = 0; j < groups.Count; j++)
                {
                    // The element index is i × (product of counts up to j) / total, modulo this
                    // group's count. In the example above, i = 4 picks group 0 index 4·2/6 % 2 = 1
                    // and group 1 index 4·6/6 % 3 = 1, giving (b, y).
                    subGroup.Add(groups[j][i * CombineNum(groups, j) / groupCount % groups[j].Count]);
                }
                combinedGroups.Add(subGroup);
            }

            return combinedGroups;
        }
        /// <summary>
        /// CombineGroups子函数
        /// </summary>
        /// <param name="groups"></param>
        /// <param name="n"></param>
        /// <returns></returns>
        private int CombineNum(List<List<string>> groups, int n)
        {
            // Product of the counts of groups 0 through n inclusive; for counts [2, 3] it is 2
            // when n = 0 and 6 when n = 1.
            int num = 1;
            for (int i = 0; i < groups.Count; i++)
            {
                if (i > n)
                {
                    break;
                }
                num *= groups[i].Count;
            }
            return num;
        }
        /// <summary>
        /// 带向量的组合替换
        /// </summary>
        /// <param name="latexs"></param>
        /// <param name="combinedVectorReplaceStringsList"></param>
        /// <param name="latexLocation"></param>
        /// <param name="isTrigonometric"></param>
        /// <param name="replaceStrings"></param>
        /// <returns></returns>
        private List<string> ParseLatexWithVector(List<string> latexs, List<List<string>> combinedVectorReplaceStringsList, List<int> latexLocation, bool isTrigonometric, List<string> replaceStrings)
        {
            //处理正余弦函数的平方格式
            string tempLatex = string.Empty;
            // Builds one result per template and combination: each slot takes
            // list[latexLocation[index]], wrapped in \overrightarrow{} when it equals a plain
            // token. The template must not have more slots than latexLocation has entries, or the
            // index throws and ConvertToLatex reports it.
            List<string> strings = new List<string>();
            foreach (string latexItem in latexs)
            {
                foreach (List<string> list in combinedVectorReplaceStringsList)
                {
                    tempLatex = string.Empty;
                    string subString = latexItem;
                    int index = 0;
                    int charIndex = 0;
                    //subString used to match replace_string
                    for (int i = 0; i < latexItem.Length; i++)
                    {
                        string character = latexItem.Substring(i, 1);
                        if (character.Equals(" "))
                        {
                            int targetIndex = latexLocation[index];

                            // A slot whose target index is past the end of the combination stays a
                            // space.
                            if (targetIndex < list.Count)
                            {
                                //target replace string  
                                string replaceString = list[targetIndex];

                                // With plain token "ab" the slot becomes \overrightarrow{ab}. A
                                // value built from sub-item Latex is wrapped only if it happens to
                                // equal a plain token.
                                StringBuilder filledTemplate = new StringBuilder(subString);
                                //vector matching
                                if (replaceStrings.Contains(replaceString))
                                {
                                    // The first slot is replaced at charIndex, the count of
                                    // non-space characters before it, which equals its position
                                    // because no earlier slot exists. Later slots use
                                    // StringBuilder.Replace over the whole string, so every
                                    // remaining space gets the same value and later slots find
                                    // nothing left to change.
                                    if (index == 0)
                                    {
                                        // isTrigonometric adds a ^o suffix; the only call, from
                                        // ConvertToLatex, passes false.
                                        if (isTrigonometric)
                                            replaceString = string.Format("{0}^o", replaceString);
                                        replaceString = @"\overrightarrow{" + replaceString + "}";
                                        filledTemplate.Replace(character, replaceString, charIndex, 1);
                                    }
                                    else
                                    {
                                        replaceString = @"\overrightarrow{" + replaceString + "}";
                                        filledTemplate.Replace(character, replaceString);
                                    }
                                }
                                else
                                {
                                    if (index == 0)
                                    {
                                        if (isTrigonometric)
                                            replaceString = string.Format("{0}^o", replaceString);
                                        filledTemplate.Replace(character, replaceString, charIndex, 1);
                                    }
                                    else
                                    {
                                        //\overrightarrow{a}=\overrightarrow{b};a+b=c
                                        filledTemplate.Replace(character, replaceString);
                                    }

                                }

                                index++;

                                subString = filledTemplate.ToString();
                                // For the "{ }^2" and "{ }^3" templates, a second, squared-trig
                                // form is built from the slot value.
                                if (latexItem.Equals("{ }^2") || latexItem.Equals("{ }^3"))
                                {
                                    //处理带PI的平方格式
                                    tempLatex = this.HandleTrigonometricSquareLatex(replaceString);
                                }
                            }
                        }
                        else
                        {
                            charIndex++;
                        }
                    }
                    //引入槽型组合对2.a*b出现a,含有\\times,或者b,含有\\times的情况做出修改
                    if (!subString.Contains(@"\times") || !subString.Contains(@"\cdot"))
                    {
                        // This point is reached unless subString contains both \times and \cdot;
                        // the squared-trig form, when built, is added just before subString.
                        if (!String.IsNullOrEmpty(tempLatex))
                        {
                            strings.Add(tempLatex);
                        }
                        strings.Add(subString);
                    }
                }
            }
            return strings;
        }
        /// <summary>
        /// 处理平方的latex
        /// </summary>
        /// <param name="latexString"></param>
        /// <returns></returns>
        private string HandleTrigonometricSquareLatex(string latexString)
        {
            // Splits the value after the first trig name it contains and squares that name: "sinx"
            // gives "{sin}^2{x} ". Names are tried in order and a later hit overwrites an earlier
            // one, so for "sinx+cosx" the cos split wins. A value with no name gives an empty
            // string.
            List<string> strings = new List<string>();
            strings.Add("sin");
            strings.Add("cos");
            strings.Add("tan");
            strings.Add("cot");

            string processedString = string.Empty;
            foreach (string str in strings)
            {
                if (latexString.Contains(str))
                {
                    int index = latexString.IndexOf(str);
                    if (index != -1)
                    {
                        string tempLeftString = latexString.Substring(0, index + str.Length);
                        string tempRightString = latexString.Substring(index + str.Length, latexString.Length - index - str.Length);
                        processedString = "{" + tempLeftString + "}^2" + "{" + tempRightString + "} ";
                    }
                }
            }
            return processedString;
        }

        /// <summary>
        /// 对log的特殊处理
        /// </summary>
        /// <param name="matchedStringsList"></param>
        /// <returns></returns>
        private List<List<string>> ParseLogLatexMatchedStringsList(List<List<string>> matchedStringsList)
        {
            // Drops the first three characters of the first token, so "log2" becomes "2". Strings
            // of three characters or fewer pass unchanged, and only that one value is returned, as
            // a single group.
            string tempString = matchedStringsList[0][0];
            if (tempString.Length > 3)
            {
                tempString = tempString.Substring(3, tempString.Length - 3);
            }
            List<string> item = new List<string>();
            item.Add(tempString);
            List<List<string>> newMatchedStringsList = new List<List<string>>();
            newMatchedStringsList.Add(item);
            return newMatchedStringsList;
        }
        /// <summary>
        /// 对ln的特殊处理
        /// </summary>
        /// <param name="matchedStringsList"></param>
        /// <returns></returns>
        private List<List<string>> ParseLnLatexMatchedStringsList(List<List<string>> matchedStringsList)
        {
            // Same as the log case with two characters: "lnx" becomes "x".
            string tempString = matchedStringsList[0][0];
            if (tempString.Length > 2)
            {
                tempString = tempString.Substring(2, tempString.Length - 2);
            }
            List<string> item = new List<string>();
            item.Add(tempString);
            List<List<string>> newMatchedStringsList = new List<List<string>>();
            newMatchedStringsList.Add(item);
            return newMatchedStringsList;
        }
        /// <summary>
        /// 对简写的数字下标处理
        /// </summary>
        /// <param name="replaceStringsList"></param>
        /// <returns></returns>
        private List<List<string>> ParseSubscriptNumLatexMatchedStringsList(List<List<string>> replaceStringsList)
        {
            // Splits the first token into base and subscript: "a12" gives ["a"] and ["12"], and an
            // all-letter "ab" falls to the else branch and gives ["a"] and ["b"]. The subscript is
            // cut at the base's length from the start of the string, so the letters are expected
            // to lead. An empty token throws in the else branch.
            string matchedString = replaceStringsList[0][0];
            Regex regexToReplace = new Regex(@"[a-zA-Z]+");
            var matches = regexToReplace.Matches(matchedString);
            string baseString = string.Empty;
            string subscriptString = string.Empty;
            foreach (Match item in matches)
            {
                baseString = matchedString.Substring(item.Index, item.Length);
                break;
            }

            if (baseString.Length < matchedString.Length)
            {
                subscriptString = matchedString.Substring(baseString.Length, matchedString.Length - baseString.Length);
            }
            else
            {
                baseString = matchedString.Substring(0, 1);
                subscriptString = matchedString.Substring(baseString.Length, matchedString.Length - baseString.Length);
            }
            List<string> baseItem = new List<string>();
            baseItem.Add(baseString);

            List<string> subscriptItem = new List<string>();
            subscriptItem.Add(subscriptString);

            List<List<string>> newMatchedStringsList = new List<List<string>>();
            newMatchedStringsList.Add(baseItem);
            newMatchedStringsList.Add(subscriptItem);
            return newMatchedStringsList;
        }
        /// <summary>
        /// 将中文数字转换为阿拉伯数字
        /// </summary>
        /// <param name="chineseNum"></param>
        /// <returns></returns>
        private string TranslateChineseNum2ArabNum(string chineseNum)
        {
            // Only a token that is exactly one of these characters changes; longer Chinese numbers
            // are returned as given.
            switch (chineseNum)
            {
                case "一":
                    chineseNum = "1";
                    break;
                case "二":
                    chineseNum = "2";
                    break;
                case "三":
                    chineseNum = "3";
                    break;
                case "四":
                    chineseNum = "4";
                    break;
                case "五":
                    chineseNum = "5";
                    break;
                case "六":
                    chineseNum = "6";
                    break;
                case "七":
                    chineseNum = "7";
                    break;
                case "八":
                    chineseNum = "8";
                    break;
                case "九":
                    chineseNum = "9";
                    break;
                case "零":
                    chineseNum = "0";
                    break;
                default:

                    break;
            }
            return chineseNum;
        }
        /// <summary>
        /// 添加子项
        /// </summary>
        /// <param name="subMatchItem"></param>
        public void AddSubMatchItem(ASMatchItem subMatchItem)
        {
            // This overload takes an ASMatchItem and does the same work as the base one: the child
            // inherits this SourceText so its Range indexes the same text, and a repeat of the
            // same object is not added. ConvertToLatex walks SubMatchItems in list order, so
            // children should be added by ascending Location.
            subMatchItem.ParentMatchItem = this;
            subMatchItem.SourceText = this.SourceText;
            if (!this.SubMatchItems.Contains(subMatchItem))
            {
                this.SubMatchItems.Add(subMatchItem);
            }
        }
        /// <summary>
        /// 打印所有成员
        /// 方便debug
        /// </summary>
        public void DebugPrint()
        {
            // Debug.WriteLine is marked Conditional on DEBUG, so these calls vanish from release
            // builds.
            System.Diagnostics.Debug.WriteLine("MatchText: " + MatchText + ", SourceText: " + SourceText + ", Range: " + Range?.Location + "," + Range?.Length);
            System.Diagnostics.Debug.WriteLine("Latex: " + Latex + ", SubLatexs: " + (SubLatexs == null ? "" : string.Join(" | ", SubLatexs)) + ", SubMatchItems: " + SubMatchItems?.Count);
            AssociationItem?.DebugPrint();
        }
    }
}
