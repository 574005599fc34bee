/*
 * Checks how material and tip names reported by a machine are matched against a job's names, how
 * colour codes are trimmed, and how strings are compared for difference reports.
 */
using Telnedex.ServiceTypes;
using Xunit;

public class MaterialMatchingTests
{
    [Fact]
    public void MachineNamesMatchJobNames()
    {
        // The _IVR colour code is trimmed and the rest compared ignoring case; a different
        // material fails.
        Assert.True("ABS-M30_IVR".MachineModelMaterialMatchesJobModelMaterial("abs-m30"));
        Assert.False("ABS-M30_IVR".MachineModelMaterialMatchesJobModelMaterial("PC-ABS"));
        Assert.True("SR-30 HR".MachineSupportMaterialMatchesJobSupportMaterial("sr-30"));
        // The job tip T12SR30 is cut at SR to T12 before comparing.
        Assert.True("T12".MachineSupportTipMatchesJobSupportTip("T12SR30"));
        Assert.Equal("ASA", "ASA_IVR".TrimColorCode());
    }

    [Theory]
    [InlineData("VeroClearv2_BLK HR", "VeroClear")]   // HR off first, then the colour code, then v2
    [InlineData("M30_RED", "ABS-M30")]
    [InlineData("PCABS-WHT", "PC-ABS")]
    [InlineData("ULTM-BLK-1010", "ULTM-BLK")]
    [InlineData("ULT1010", "ULT9085")]
    [InlineData("P501_BLK", "P500")]
    public void ModelMatchTrimsHrThenColourCodeThenMapsPrefix(string machine, string job)
    {
        Assert.True(machine.MachineModelMaterialMatchesJobModelMaterial(job));
    }

    [Fact]
    public void ColourCodeIsCutOnceAndCaseSensitively()
    {
        // Only the last underscore part is cut, and only when it is upper case.
        Assert.Equal("PLA_RED", "PLA_RED_BLK".TrimColorCode());
        Assert.Equal("ASA_ivr", "ASA_ivr".TrimColorCode());
    }

    [Fact]
    public void SupportMatchKeepsColourCodeAndPrefix()
    {
        // Support names keep their colour code, so SR-30_BLK fails, while the v2 and HR suffixes
        // are still ignored.
        Assert.False("SR-30_BLK".MachineSupportMaterialMatchesJobSupportMaterial("SR-30"));
        Assert.True("SR-30v2 HR".MachineSupportMaterialMatchesJobSupportMaterial("SR-30"));
    }

    [Fact]
    public void OnlyTheJobTipIsCutAtSr()
    {
        // The machine tip is not cut at SR, so the same text fails; tip case is ignored.
        Assert.False("T12SR30".MachineSupportTipMatchesJobSupportTip("T12SR30"));
        Assert.True("t16".MachineSupportTipMatchesJobSupportTip("T16"));
    }

    [Fact]
    public void StringsDiffTreatsNullAndEmptyAlikeAndCaseAsDifferent()
    {
        // Null and empty count as the same, while letter case counts as a difference.
        Assert.False(((string)null).StringsDiff(""));
        Assert.True("a".StringsDiff(null));
        Assert.True("".StringsDiff("a"));
        Assert.True("a".StringsDiff("A"));
        Assert.False("a".StringsDiff("a"));
    }
}
