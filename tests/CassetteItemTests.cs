/*
 * Checks a cassette's role by spool and cassette count, status validation against its name, and
 * deep copy with field-by-field difference reports.
 */
using System.Collections.Generic;
using Telnedex.ServiceTypes.PrinterStatus;
using Xunit;

public class CassetteItemTests
{
    [Fact]
    public void RoleStatusAndDifferences()
    {
        // With four cassettes, spool 1 is support and spool 2 is model.
        Assert.Equal(MaterialTypes.Support, new CassetteItem(1, CassetteStatus.Material, 4).MaterialType);
        Assert.Equal(MaterialTypes.Model, new CassetteItem(2, CassetteStatus.Material, 4).MaterialType);

        var cassette = new CassetteItem(3, CassetteStatus.Material, 4) { Name = "ABS-M30", RemainingMaterial = 900 };
        var raised = new List<string>();
        cassette.PropertyChanged += (s, e) => raised.Add(e.PropertyName);
        // A named Material cassette keeps its status, and validation raises no change event.
        cassette.ValidateStatus();
        Assert.Equal(CassetteStatus.Material, cassette.Status);
        Assert.Empty(raised);

        var copy = cassette.DeepCopy();
        copy.RemainingMaterial = 850;
        copy.ManufacLot = "LOT-2";
        // Each changed field is reported as "name - old/new, ", and an unset lot shows as empty.
        // Identical copies give null rather than an empty string.
        Assert.Equal("RemainingMaterial - 900/850, ManufacLot - /LOT-2, ", CassetteItem.ReportDiffs(cassette, copy));
        Assert.Null(CassetteItem.ReportDiffs(cassette, cassette.DeepCopy()));
    }

    [Fact]
    public void OnlySpoolOneIsModelWithTwoAndNoneWithThree()
    {
        // With two cassettes only spool 1 is model; with three, spool 2 is still support.
        Assert.Equal(MaterialTypes.Model, new CassetteItem(1, CassetteStatus.Material, 2).MaterialType);
        Assert.Equal(MaterialTypes.Support, new CassetteItem(0, CassetteStatus.Material, 2).MaterialType);
        Assert.Equal(MaterialTypes.Support, new CassetteItem(2, CassetteStatus.Material, 3).MaterialType);
    }

    [Theory]
    [InlineData(CassetteStatus.Empty)]
    [InlineData(CassetteStatus.Low)]
    [InlineData(CassetteStatus.Material)]
    public void NamelessCassetteReportedInstalledIsNotInstalled(CassetteStatus reported)
    {
        // An empty name overrides any reported installed status and gives NotInstalled.
        var cassette = new CassetteItem(2, reported, 4) { Name = "" };
        cassette.ValidateStatus();
        Assert.Equal(CassetteStatus.NotInstalled, cassette.Status);
    }
}
