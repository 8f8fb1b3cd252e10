/*
 * Tests the formula side of the model: how an ASMatchItem fills LaTeX templates from matched text,
 * how vector mode and sub-match items change that, cloning, range relations, keyword parsing,
 * joining formulas and DebugPrint output. Most tests build items through Convert, which sets a
 * two-operand association and converts at once.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Business.Model;
using Infrastucture;
using Infrastucture.EventNames;
using Xunit;

public class FormulaTests
{
    /// <summary>
    /// Makes an item covering all of text with pattern \S+/\S+, the given templates and operand
    /// indices "0" and "1". For "a/b" with \frac{ }{ }, the two blanks take a and b in turn, giving
    /// \frac{a}{b}.
    /// </summary>
    private static ASMatchItem Convert(string text, bool isVector, params string[] latexs)
    {
        ASMatchItem item = new ASMatchItem(text, new Range(0, text.Length), text);
        item.AssociationItem = new AssociationItem(@"\S+/\S+", new List<string>(latexs), new List<string> { "0", "1" });
        item.ConvertToLatex(isVector);
        return item;
    }

    [Fact]
    public void ConvertToLatexFillsTheTemplate()
    {
        ASMatchItem item = Convert("a/b", false, @"\frac{ }{ }");

        Assert.Equal(@"\frac{a}{b}", item.Latex);
        // With one template the result goes to Latex and SubLatexs stays null. With several
        // templates the reverse holds, as the next test checks.
        Assert.Null(item.SubLatexs);
        // The Chinese numeral operand comes out as the digit 2.
        Assert.Equal(@"\frac{2}{b}", Convert("二/b", false, @"\frac{ }{ }").Latex);
    }

    [Fact]
    public void SeveralTemplatesGiveSubLatexs()
    {
        ASMatchItem item = Convert("a/b", false, @"\frac{ }{ }", @"{ }\div{ }");

        Assert.Null(item.Latex);
        // Each template is filled on its own, and the results keep the order of the templates.
        Assert.Equal(new[] { @"\frac{a}{b}", @"{a}\div{b}" }, item.SubLatexs);
    }

    [Fact]
    public void VectorOperandsAreWrapped()
    {
        // In vector mode each operand is wrapped in \overrightarrow{ } before it fills a blank.
        Assert.Equal(@"\frac{\overrightarrow{a}}{\overrightarrow{b}}", Convert("a/b", true, @"\frac{ }{ }").Latex);
        // The squared form of a sine belongs to the squared template alone.
        Assert.Equal(new[] { @"{\overrightarrow{sin}^2{x}} ", @"{\overrightarrow{sinx}}^2", @"\frac{\overrightarrow{sinx}}{\overrightarrow{b}}" },
            Convert("sinx/b", true, "{ }^2", @"\frac{ }{ }").SubLatexs);
    }

    [Fact]
    public void SubMatchItemsAreMergedIn()
    {
        string text = "sinx/2";
        ASMatchItem item = new ASMatchItem(text, new Range(0, text.Length), text);
        item.AssociationItem = new AssociationItem(@"\S+/\S+", new List<string> { @"\frac{ }{ }" }, new List<string> { "0", "1" });
        // The trigonometry sub-item covers the first four characters, sinx. Its LaTeX \sin{x}
        // takes that operand's place in the filled template, while the plain 2 stays as it is.
        item.AddSubMatchItem(new TrigonometryMatchItem(@"\sin{x}", new Range(0, 4), text));

        item.ConvertToLatex(false);

        Assert.Equal(@"\frac{\sin{x}}{2}", item.Latex);
    }

    [Fact]
    public void CloneCopiesConvertedItemsAndSubItems()
    {
        ASMatchItem converted = Convert("a/b", false, @"\frac{ }{ }");
        ASMatchItem clone = (ASMatchItem)converted.Clone();
        Assert.Equal("a/b", clone.MatchText);
        Assert.Null(clone.SubLatexs);

        ASMatchItem several = Convert("a/b", false, @"\frac{ }{ }", @"{ }\div{ }");
        ASMatchItem severalClone = (ASMatchItem)several.Clone();
        Assert.Equal(several.SubLatexs, severalClone.SubLatexs);
        // The clone gets an equal SubLatexs list, not the same list object.
        Assert.NotSame(several.SubLatexs, severalClone.SubLatexs);

        ContextMatchItem context = new ContextMatchItem("x", new Range(0, 3), "x+y");
        context.SubMatchItems = new List<MatchItemBase>();
        context.AddSubMatchItem(new ContextMatchItem("y", new Range(2, 1), "x+y"));
        MatchItemBase contextClone = context.Clone();
        Assert.Equal("y", contextClone.SubMatchItems[0].Latex);
        // Sub-items are cloned rather than shared, and their Latex carries over.
        Assert.NotSame(context.SubMatchItems[0], contextClone.SubMatchItems[0]);
    }

    [Fact]
    public void RangeRelations()
    {
        // Ranges are start and length, so this one covers positions 2 to 5. Range(3,3) lies inside
        // it and Range(0,6) holds it. Range(0,3) shares position 2, so it overlaps. Range(0,2)
        // ends at 1 and Range(6,2) starts at 6, so neither touches it.
        Range range = new Range(2, 4);

        Assert.Equal(RangeRelation.Equal, Range.GetRangeRelation(range, new Range(2, 4)));
        Assert.Equal(RangeRelation.Contain, Range.GetRangeRelation(range, new Range(2, 1)));
        Assert.Equal(RangeRelation.Contain, Range.GetRangeRelation(range, new Range(3, 3)));
        Assert.Equal(RangeRelation.BeContained, Range.GetRangeRelation(range, new Range(2, 6)));
        Assert.Equal(RangeRelation.BeContained, Range.GetRangeRelation(range, new Range(0, 6)));
        Assert.Equal(RangeRelation.Overlap, Range.GetRangeRelation(range, new Range(4, 5)));
        Assert.Equal(RangeRelation.Overlap, Range.GetRangeRelation(range, new Range(0, 3)));
        Assert.Equal(RangeRelation.NoRelation, Range.GetRangeRelation(range, new Range(6, 2)));
        Assert.Equal(RangeRelation.NoRelation, Range.GetRangeRelation(range, new Range(0, 2)));
    }

    [Fact]
    public void KeyWordItemTakesAKnownTypeAndReportsAWrongOne()
    {
        // Only Debug messages are kept, so other traffic on the shared message event does not
        // count.
        List<TrackedMessage> messages = new List<TrackedMessage>();
        EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<SendMessageEvent>().Subscribe(msg =>
        {
            if (msg.MessageType == MessageType.Debug)
                messages.Add(msg);
        });

        // The first entry is trimmed to give the keyword text; the second names the KeyWordType
        // value.
        KeyWordItem good = new KeyWordItem(new List<string> { " 向量 ", "Vector" });
        Assert.Equal("向量", good.KeyWordString);
        Assert.Equal(KeyWordType.Vector, good.Type);
        Assert.Empty(messages);

        KeyWordItem wrong = new KeyWordItem(new List<string> { "x", "None" });
        Assert.Equal(KeyWordType.None, wrong.Type);
        // A None type is still set, but one Debug message is sent for it.
        Assert.Single(messages);
    }

    [Fact]
    public void AddFormulaJoinsFormulasByLines()
    {
        // The extractor is a shared instance, so its formula string is cleared first to keep
        // earlier tests out of the result.
        FormulaExtractor extractor = FormulaExtractor.GetInstance();
        extractor.formulaStr = "";

        extractor.AddFormula(@"\frac{a}{b}");
        extractor.AddFormula("");
        extractor.AddFormula("x^2");

        // Formulas are joined with a newline, and the empty one adds no line.
        Assert.Equal("\\frac{a}{b}\nx^2", extractor.formulaStr);
    }

    [Fact]
    public void DebugPrintWritesTheMembers()
    {
        StringWriter output = new StringWriter();
        TextWriterTraceListener listener = new TextWriterTraceListener(output);
        // DebugPrint writes through Trace, so a listener on a StringWriter captures it. Removing
        // the listener in finally keeps it out of other tests even if the call throws.
        Trace.Listeners.Add(listener);
        try
        {
            Convert("a/b", false, @"\frac{ }{ }").DebugPrint();
        }
        finally
        {
            Trace.Listeners.Remove(listener);
        }
        listener.Flush();

        Assert.Contains("a/b", output.ToString());
        Assert.Contains(@"\frac{a}{b}", output.ToString());
        Assert.Contains(@"\S+/\S+", output.ToString());
    }
}
