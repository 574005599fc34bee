/*
 * Checks the printer status item end to end. Status text is parsed into a state, and the summary
 * and labels are derived from state, job and volumes. Cassette totals and match flags follow the
 * installed cassettes. Equality and difference reports have their own tolerances and subsets. Deep
 * copies, disconnect clearing, job images and the status handler are also checked. Busy builds a
 * printing printer with a job, cassettes and a queue, and most tests start from it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Windows.Media.Imaging;
using Telnedex.ServiceTypes.PrinterStatus;
using Telnedex.Units;
using Xunit;

public class PrinterStatusItemTests
{
    /// <summary>
    /// Built without a status text, so Status starts NotAvailable and the constructor traces the
    /// empty status with this printer's name.
    /// </summary>
    private static PrinterStatusItem NewStatus(string name = "Lab")
    {
        return new PrinterStatusItem(PrinterTypes.Desktop, name, "Room 101", IPAddress.Parse("127.0.0.2"));
    }

    private static CassetteItem Cassette(int spool, CassetteStatus status, string name, string lot, double? remaining)
    {
        return new CassetteItem(spool, status, 4) { Name = name, ManufacLot = lot, RemainingMaterial = remaining };
    }

    /// <summary>A printing printer with a job, two cassettes and one queued job.</summary>
    private static PrinterStatusItem Busy()
    {
        // PRINTING is matched ignoring case and gives Printing; with capacities of 1500, model
        // 1234 and support 640 lead to the 82% and 42% lines.
        var item = new PrinterStatusItem(PrinterTypes.Desktop, "Lab", "Room 101", IPAddress.Parse("127.0.0.2"),
            null, null, new Uri("file:///small.png"), "PRINTING", "Bracket", 37, TimeSpan.FromMinutes(75), false, null, 1234, 640, null);
        item.ModelMaterialCapacity = 1500;
        item.SupportMaterialCapacity = 1500;
        item.EnvelopeTemp = 200;
        item.SupportTipOdometerCubicInches = 3.5;
        item.OfflineDateTime = new DateTime(2026, 12, 13);
        item.CurrentJob = new JobItem("Bracket", new DateTime(2026, 12, 14, 8, 0, 0), 120, 50, 12.5, "T16", "T12", "ABS-M30", "SR-30");
        item.Cassettes.Add(Cassette(1, CassetteStatus.Material, "SR-30", "L1", 640));
        item.Cassettes.Add(Cassette(2, CassetteStatus.Material, "ABS-M30", "L7", 1234));
        item.Queue.Add(new JobItem("Next", new DateTime(2026, 12, 14, 9, 0, 0), 60, 20, 5, "T16", "T12", "ABS-M30", "SR-30"));
        return item;
    }

    [Fact]
    public void StatusTextGivesStateSummaryAndLabels()
    {
        var item = Busy();
        Assert.Equal(PrinterStates.Printing, item.Status);
        item.Status = PrinterStates.Paused;
        var raised = new List<string>();
        item.PropertyChanged += (s, e) => raised.Add(e.PropertyName);

        // Going from Paused back to Printing raises Status, then the summary, then the status
        // text.
        item.SetStatus("printing");

        Assert.Equal(PrinterStates.Printing, item.Status);
        Assert.Equal("Printing", item.StatusString);
        Assert.Equal(new[] { "Status", "PrinterStatusSummary", "StatusString" }, raised);
        // The summary ends with a newline, so splitting it leaves an empty last entry.
        var lines = item.PrinterStatusSummary.Split(Environment.NewLine);
        Assert.Equal("Status:  Printing", lines[0]);
        Assert.Equal("Job:  Bracket, 37% complete", lines[1]);
        Assert.StartsWith("Est. completion:  ", lines[2]);
        // 1234/1500 is 82.3% and 640/1500 is 42.7%, and these show as 82 and 42, so the percentage
        // is cut, not rounded.
        Assert.Equal("Model material remaining: 82%", lines[3]);
        Assert.Equal("Support material remaining: 42%", lines[4]);
        Assert.Equal("", lines[5]);

        item.UnitSystem = UnitSystems.Metric;
        item.ModelMaterialRemaining = 1234.56;
        // Metric keeps cc with grouping and one decimal; English divides by 16.387064, so 1234.56
        // cc is 75.34 in3 and 640 cc is 39.06 in3.
        Assert.Equal("Model - 1,234.6 cc", item.ModelVolLabel);
        Assert.Equal("Support - 640 cc", item.SupportVolLabel);
        item.UnitSystem = UnitSystems.English;
        Assert.Equal("Model - 75.34 in3", item.ModelVolLabel);
        Assert.Equal("Support - 39.06 in3", item.SupportVolLabel);
    }

    [Fact]
    public void EmptyOrUnknownStatusTextIsNotAvailableAndTraced()
    {
        var listener = new StringTraceListener();
        // Trace listeners are shared by the whole process, so this one is removed in finally and
        // its lines are filtered by this printer's name.
        Trace.Listeners.Add(listener);
        try
        {
            var item = NewStatus("Traced printer");
            Assert.Equal(PrinterStates.NotAvailable, item.Status);
            item.SetStatus("Printing");
            // A known name is matched without a trace; unknown text falls back to NotAvailable and
            // is traced with SetStatus as context.
            item.SetStatus("warming up");
            Assert.Equal(PrinterStates.NotAvailable, item.Status);
            Assert.Equal("Not available", item.StatusString);
        }
        finally
        {
            Trace.Listeners.Remove(listener);
        }

        var traced = listener.Lines.Where(l => l.Contains("Traced printer")).ToList();
        // The two traces are the constructor's empty status and the unknown text; Printing added
        // none.
        Assert.Equal(2, traced.Count);
        Assert.Contains("[] from PrinterStatusItem constructor (empty status)", traced[0]);
        Assert.Contains("[warming up] from PrinterStatusItem.SetStatus", traced[1]);
    }

    [Fact]
    public void SummaryLeavesOutLinesByJobAndStatus()
    {
        var item = Busy();
        // WillRunOut swaps the estimate line for the out-of-material wording.
        item.WillRunOut = true;
        Assert.StartsWith("Est. out of material:  ", item.PrinterStatusSummary.Split(Environment.NewLine)[2]);

        // A Complete printer drops the estimate line, so model remaining moves up to the third
        // line.
        item.Status = PrinterStates.Complete;
        Assert.Equal("Status:  Complete", item.PrinterStatusSummary.Split(Environment.NewLine)[0]);
        Assert.Equal("Model material remaining: 82%", item.PrinterStatusSummary.Split(Environment.NewLine)[2]);

        item.JobName = "";
        item.Status = PrinterStates.NotAvailable;
        // With no job name and NotAvailable, only the status line is left.
        Assert.Equal("Status:  Not available" + Environment.NewLine, item.PrinterStatusSummary);
    }

    [Fact]
    public void EstimateLabelShowsTheDateOnlyWhenNeeded()
    {
        var item = Busy();
        // Zero time remaining shows a time only, and six days ahead adds weekday, day and month.
        item.TimeRemaining = TimeSpan.Zero;
        Assert.Matches(@"^Est\. completion:  \d{1,2}:\d{2} (AM|PM)$", item.EstCompleteLabel);
        item.TimeRemaining = TimeSpan.FromDays(6);
        Assert.Matches(@"^Est\. completion:  \w{3} \d{1,2}-\w{3}, \d{1,2}:\d{2} (AM|PM)$", item.EstCompleteLabel);
        // Without a job name the label is empty.
        item.JobName = "";
        Assert.Equal("", item.EstCompleteLabel);
    }

    [Fact]
    public void CassetteTotalsFollowTheActiveCassettes()
    {
        var item = NewStatus();
        // With four cassettes, spools 0 and 1 are support and spools 2 and 3 are model.
        item.Cassettes.Add(Cassette(0, CassetteStatus.Material, "SR-30", "L1", 300));
        item.Cassettes.Add(Cassette(1, CassetteStatus.Material, "SR-30", "L1", 20));
        item.Cassettes.Add(Cassette(2, CassetteStatus.Low, "ABS-M30", "L7", 40));
        item.Cassettes.Add(Cassette(3, CassetteStatus.Material, "ABS-M30", "L8", 900));

        // Spool 3's Material outranks spool 2's Low, giving 900; both support spools are Material
        // and 300 is reported.
        Assert.Equal(900, item.ActiveModelMaterialRemaining);
        Assert.Equal(300, item.ActiveSupportMaterialRemaining);
        Assert.Equal(2, item.NumCassettesWithModelMaterial);
        Assert.Equal(2, item.NumCassettesWithSupportMaterial);
        Assert.True(item.ModelCassettesMaterialMatch);
        Assert.True(item.SupportCassettesMaterialMatch);
        // Both model spools hold ABS-M30, but lots L7 and L8 differ, so only the material flag
        // holds.
        Assert.False(item.ModelCassettesMaterialAndLotMatch);
        Assert.True(item.SupportCassettesMaterialAndLotMatch);
    }

    [Fact]
    public void ActiveCassetteSkipsNullRemainingAndCountsSkipZero()
    {
        var item = NewStatus();
        // A null remaining value is passed over even with Material status, which leaves the Low
        // spool's 40.
        item.Cassettes.Add(Cassette(2, CassetteStatus.Material, "ABS-M30", "L7", null));
        item.Cassettes.Add(Cassette(3, CassetteStatus.Low, "ABS-M30", "L7", 40));
        item.Cassettes.Add(Cassette(4, CassetteStatus.Empty, "ABS-M30", "L7", 0));
        Assert.Equal(40, item.ActiveModelMaterialRemaining);
        // The zero spool is not counted, and with no support cassette the support total is 0.
        Assert.Equal(1, item.NumCassettesWithModelMaterial);
        Assert.Equal(0, item.ActiveSupportMaterialRemaining);
    }

    [Theory]
    [InlineData("A", "B", "B", true)]
    [InlineData("A", "B", "A", false)]
    [InlineData("A", "", "A", true)]
    public void MaterialMatchIsSetByANameRepeatingTheLastOneAndNeverCleared(string first, string second, string third, bool match)
    {
        // A,B,B sets the flag when B repeats. A,B,A never repeats the previous name. A,empty,A
        // matches, so an empty name does not replace the previous one.
        var item = NewStatus();
        item.Cassettes.Add(Cassette(2, CassetteStatus.Material, first, "L1", 100));
        item.Cassettes.Add(Cassette(3, CassetteStatus.Material, second, "L1", 100));
        item.Cassettes.Add(Cassette(4, CassetteStatus.Material, third, "L1", 100));
        Assert.Equal(match, item.ModelCassettesMaterialMatch);
        Assert.Equal(match, item.ModelCassettesMaterialAndLotMatch);
    }

    [Fact]
    public void LotMatchKeepsTheLastNonEmptyLot()
    {
        var item = NewStatus();
        item.Cassettes.Add(Cassette(0, CassetteStatus.Material, "SR-30", "L1", 100));
        item.Cassettes.Add(Cassette(1, CassetteStatus.Material, "SR-30", "", 100));
        // An empty lot leaves L1 as the last lot, so the flag stays false until a later L1 repeats
        // it.
        Assert.False(item.SupportCassettesMaterialAndLotMatch);
        item.Cassettes.Add(Cassette(1, CassetteStatus.Material, "SR-30", "L1", 100));
        Assert.True(item.SupportCassettesMaterialAndLotMatch);
    }

    [Fact]
    public void ComparesAndCopiesStatus()
    {
        var item = Busy();
        // A fresh deep copy is equal under both comparisons and gives no differences.
        var copy = item.DeepCopy();
        Assert.True(item.Equals((object)copy));
        Assert.True(item.EqualsDataModelSubset(copy));
        Assert.Null(PrinterStatusItem.ReportDiffs(item, copy));

        // These nested changes land only in the copy. Equals still holds, so it leaves these parts
        // out, while EqualsDataModelSubset sees them.
        copy.CurrentJob.ElapsedBuildTimeMins = 60;
        copy.Cassettes[0].RemainingMaterial = 600;
        copy.Queue[0].Name = "Other";
        copy.Printer.Location = "Room 102";
        Assert.Null(item.CurrentJob.ElapsedBuildTimeMins);
        Assert.Equal(640, item.Cassettes[0].RemainingMaterial);
        Assert.Equal("Room 101", item.Printer.Location);
        Assert.True(item.Equals(copy));
        Assert.False(item.EqualsDataModelSubset(copy));
        // Printer fields come first, then per-cassette entries in brackets, queue entries, and the
        // current job last.
        Assert.Equal("Printer.Location - Room 101/Room 102, Cass 0: [RemainingMaterial - 640/600, ], "
            + "Queue Job 0: Name - Next/Other, , CurrentJob: [ElapsedBuildTimeMins - /60, ]",
            PrinterStatusItem.ReportDiffs(item, copy));

        // PctComplete counts for Equals but not for the state subset, while ModelTip counts for
        // the state subset.
        copy.PctComplete = 50;
        Assert.False(item.Equals(copy));
        Assert.True(item.EqualsDataModelStateSubset(copy));
        copy.ModelTip = "T20";
        Assert.False(item.EqualsDataModelStateSubset(copy));

        var target = NewStatus();
        // Everything but the printer is copied into new objects, so only the target's own location
        // still differs.
        target.CopyFromWithoutPrinter(copy);
        Assert.Equal("Printer.Location - Room 102/Room 101", PrinterStatusItem.ReportDiffs(copy, target));
        Assert.NotSame(copy.Cassettes[0], target.Cassettes[0]);
        Assert.NotSame(copy.CurrentJob, target.CurrentJob);
        Assert.False(item.Equals("not a status"));
    }

    [Fact]
    public void VolumesWithinToleranceAreNeitherStoredNorDifferent()
    {
        var item = NewStatus();
        item.ModelMaterialRemaining = 10.0;
        var raised = new List<string>();
        item.PropertyChanged += (s, e) => raised.Add(e.PropertyName);
        // A change of 0.008 is ignored and raises nothing, while 0.016 is stored.
        item.ModelMaterialRemaining = 10.008;
        Assert.Equal(10.0, item.ModelMaterialRemaining);
        Assert.Empty(raised);
        item.ModelMaterialRemaining = 10.016;
        Assert.Equal(10.016, item.ModelMaterialRemaining);

        var other = NewStatus();
        other.ModelMaterialRemaining = 10.006;
        // 10.016 and 10.006 count as equal, while 10.03 differs in both comparisons and in the
        // report.
        Assert.True(item.Equals(other));
        Assert.True(item.EqualsDataModelSubset(other));
        other.ModelMaterialRemaining = 10.03;
        Assert.False(item.Equals(other));
        Assert.False(item.EqualsDataModelSubset(other));
        Assert.Equal("ModelMaterialRemaining - 10.016/10.03", PrinterStatusItem.ReportDiffs(item, other));
    }

    [Fact]
    public void TemperaturesWithinTwoDegreesAreEqualOnlyInTheSubset()
    {
        var item = NewStatus();
        var other = NewStatus();
        item.EnvelopeTemp = 200;
        // Two degrees apart is equal for the subset but not for Equals; a head temperature of 2.5
        // set on one side only breaks the subset.
        other.EnvelopeTemp = 202;
        Assert.True(item.EqualsDataModelSubset(other));
        Assert.False(item.Equals(other));
        other.ModelHeadTemp = 2.5;
        Assert.False(item.EqualsDataModelSubset(other));
    }

    [Fact]
    public void ReportDiffsListsEntriesOnlyOneSideHas()
    {
        var item = Busy();
        // Entries present on one side only are named in brackets against null, after the count
        // line, and swapping the arguments swaps each pair.
        var fewer = item.DeepCopy();
        fewer.Queue.Clear();
        fewer.CurrentJob = null;
        item.Cassettes.RemoveAt(1);
        Assert.Equal("# Cassettes - 1/2, Cass 1: null/[ABS-M30], # in Queue - 1/0, Queue Job 0: [Next]/null, CurrentJob: [Bracket]/null",
            PrinterStatusItem.ReportDiffs(item, fewer));
        Assert.Equal("# Cassettes - 2/1, Cass 1: [ABS-M30]/null, # in Queue - 0/1, Queue Job 0: null/[Next], CurrentJob: null/[Bracket]",
            PrinterStatusItem.ReportDiffs(fewer, item));
    }

    [Fact]
    public void DisconnectClearsEverythingAndRaisesPropertyNames()
    {
        var item = Busy();
        var raised = new List<string>();
        item.PropertyChanged += (s, e) => raised.Add(e.PropertyName);

        // Passing false keeps the status and small image but empties cassettes, queue, job and
        // offline time, so the summary falls back to 0% lines.
        item.ClearAndDefaultDisconnected(false);

        Assert.Equal(PrinterStates.Printing, item.Status);
        Assert.NotNull(item.ImageSmall);
        Assert.Empty(item.Cassettes);
        Assert.Empty(item.Queue);
        Assert.Null(item.CurrentJob);
        Assert.Null(item.OfflineDateTime);
        Assert.Equal("Status:  Printing" + Environment.NewLine + "Model material remaining: 0%" + Environment.NewLine
            + "Support material remaining: 0%" + Environment.NewLine, item.PrinterStatusSummary);
        Assert.Contains("SupportTipOdometerCubicInches", raised);
        Assert.Contains("OfflineDateTime", raised);
        // Every raised name is a real property of the item, so no notification names a missing
        // property.
        Assert.All(raised, name => Assert.NotNull(typeof(PrinterStatusItem).GetProperty(name)));

        // Passing true also resets the status to NotAvailable and drops the small image.
        item.ClearAndDefaultDisconnected(true);
        Assert.Equal(PrinterStates.NotAvailable, item.Status);
        Assert.Null(item.ImageSmall);
        Assert.Equal("Status:  Not available" + Environment.NewLine, item.PrinterStatusSummary);
    }

    [Fact]
    public void JobImageChangesOnlyWithItsHash()
    {
        var item = NewStatus();
        var image = new BitmapSource();
        // The same hash keeps the first image, even though a different one is passed.
        item.SetJobImage(image, 42);
        item.SetJobImage(new BitmapSource(), 42);
        Assert.Same(image, item.JobImage);
        // A new hash replaces the image, even with null.
        item.SetJobImage(null, 7);
        Assert.Null(item.JobImage);
        Assert.Equal(7, item.JobImageHash);
    }

    [Fact]
    public void NextStatusHandlerReceivesTheItem()
    {
        var item = Busy();
        PrinterStatusItem received = null;
        NextStatusEventHandler handler = (sender, e) => received = e.StatusItem;
        // The handler gets the very item passed in the event arguments.
        handler(this, new NextStatusEventArgs(item));
        Assert.Same(item, received);
    }

    /// <summary>
    /// Collects every traced message so the trace test can search them.
    /// </summary>
    private class StringTraceListener : TraceListener
    {
        public readonly List<string> Lines = new List<string>();

        public override void Write(string message)
        {
            // The lock guards the list because the listener is registered process-wide and other
            // threads may trace while the test runs.
            lock (this.Lines) this.Lines.Add(message);
        }

        public override void WriteLine(string message)
        {
            // WriteLine stores the message the same way as Write, with no line ending added.
            this.Write(message);
        }
    }
}
