/*
 * Builds a map export with a root node, a formula and a child node, sends it through
 * Newtonsoft.Json and back, and checks that names, child identifiers, image size, parent link and
 * formula LaTeX and position survive, while the formula identifier is left out.
 */
using System.Collections.Generic;
using Business.Export;
using Business.Model;
using Newtonsoft.Json;
using Xunit;

public class ExportTests
{
    [Fact]
    public void MapExportGoesToJsonAndBackWithoutFormulaId()
    {
        MMNodeExportModel root = new MMNodeExportModel { identifier = "root", nodeString = "a/b", imageSize = new List<double> { 120, 80 } };
        // formulaString and subNodeModels are added to without being assigned, so a new
        // MMNodeExportModel must start them as lists.
        root.formulaString.Add(new FormulaModel { formulaId = "f1", formulaLatex = @"\frac{a}{b}", formulaLocation = 2 });
        root.subNodeModels.Add(new MMNodeExportModel { identifier = "child", parentIdentifier = "root" });
        MMMapExportModel map = new MMMapExportModel { identifier = "map", name = "Map", rootNodeIdentifier = "root", rootNodeModel = root, childsIdentifiers = new List<string> { "c" } };

        string json = JsonConvert.SerializeObject(map);
        MMMapExportModel back = JsonConvert.DeserializeObject<MMMapExportModel>(json);

        // Checking the raw JSON shows formulaId is skipped when writing, not just lost when
        // reading.
        Assert.DoesNotContain("formulaId", json);
        Assert.Equal("Map", back.name);
        Assert.Equal(new List<string> { "c" }, back.childsIdentifiers);
        Assert.Equal(new List<double> { 120, 80 }, back.rootNodeModel.imageSize);
        Assert.Equal("root", back.rootNodeModel.subNodeModels[0].parentIdentifier);
        FormulaModel formula = back.rootNodeModel.formulaString[0];
        Assert.Equal(@"\frac{a}{b}", formula.formulaLatex);
        Assert.Equal(2, formula.formulaLocation);
        Assert.Null(formula.formulaId);
    }
}
