/*
 * Checks JobItem's derived progress values, the change events each setter raises, the clamping at
 * zero and at 100%, DataContract round trips, and difference reports. Every job starts from
 * NewJob's fixed estimates, so the worked numbers below follow from 120 minutes, 50 model and 12.5
 * support.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using Telnedex.ServiceTypes.PrinterStatus;
using Xunit;

public class JobItemTests
{
    private static JobItem NewJob()
    {
        // Estimates: 120 build minutes, 50 model and 12.5 support material.
        return new JobItem("Bracket", new DateTime(2026, 12, 14, 8, 0, 0), 120, 50.0, 12.5, "T16", "T12SR30", "ABS-M30", "SR-30");
    }

    [Fact]
    public void ProgressIsComputedFromTheStoredValues()
    {
        var job = NewJob();
        job.TotalLayers = 200;
        var raised = new List<string>();
        job.PropertyChanged += (s, e) => raised.Add(e.PropertyName);

        job.ElapsedBuildTimeMins = 45;
        job.ModelMaterialConsumed = 20.5;
        job.CurrentLayer = 30;

        // 120 less 45 is 75 minutes; 50 less 20.5 is 29.5 model; 45/120 is 37.5%; 20.5/50 is 41%;
        // 30 of 200 layers is 15%.
        Assert.Equal(75, job.TimeRemainingMins);
        Assert.Equal(29.5, job.ModelMaterialRemaining);
        Assert.Equal(12.5, job.SupportMaterialRemaining);
        Assert.Equal(37.5, job.PctCompleteTime);
        Assert.Equal(41.0, job.PctCompleteModelMaterial);
        Assert.Equal(15.0, job.PctCompleteLayer);
        // Each setter raises its own name first, then the names of the values derived from it, in
        // this order.
        Assert.Equal(new[] { "ElapsedBuildTimeMins", "TimeRemainingMins", "EstCompletionDateTime", "PctCompleteTime",
            "ModelMaterialConsumed", "ModelMaterialRemaining", "PctCompleteModelMaterial",
            "CurrentLayer", "PctCompleteLayer" }, raised);

        raised.Clear();
        // Setting an unchanged value raises nothing.
        job.ElapsedBuildTimeMins = 45;
        Assert.Empty(raised);

        job.EstBuildTimeMins = 46;   // one minute left, so ending the job moves PctCompleteTime too
        raised.Clear();
        // Setting a completion time zeroes the remaining material and the remaining time, and so
        // moves the time percentage to 100.
        job.CompletionDateTime = new DateTime(2026, 12, 14, 8, 46, 0);
        Assert.Equal(0.0, job.ModelMaterialRemaining);
        Assert.Equal(100.0, job.PctCompleteTime);
        Assert.Equal(new[] { "CompletionDateTime", "EstCompletionDateTime", "TimeRemainingMins",
            "ModelMaterialRemaining", "SupportMaterialRemaining", "PctCompleteTime" }, raised);
    }

    [Fact]
    public void RoundTripsThroughDataContractSerializer()
    {
        var job = NewJob();
        job.QueueIndex = 2;
        job.ElapsedBuildTimeMins = 45;
        job.SupportOOMWarning = true;

        // A write and read through the serializer must keep every compared field and the derived
        // values.
        var serializer = new DataContractSerializer(typeof(JobItem));
        var stream = new MemoryStream();
        serializer.WriteObject(stream, job);
        stream.Position = 0;
        var received = (JobItem)serializer.ReadObject(stream);

        Assert.Null(JobItem.ReportDiffs(job, received));
        Assert.Equal(75, received.TimeRemainingMins);
        received.Name = "Renamed";   // the event is null after deserializing, and raising copes
        Assert.Equal("Name - Bracket/Renamed, ", JobItem.ReportDiffs(job, received));
    }

    [Fact]
    public void ReportDiffsNamesEachChangedField()
    {
        var job = NewJob();
        var copy = job.DeepCopy();
        copy.SupportTip = "T14";
        copy.QueueIndex = 0;
        copy.ModelOOMWarning = true;
        // Fields are listed in a fixed order, an unset QueueIndex shows as empty, and the original
        // keeps its own tip, so the copy is deep.
        Assert.Equal("QueueIndex - /0, SupportTip - T12SR30/T14, ModelOOMWarning - False/True, ", JobItem.ReportDiffs(job, copy));
        Assert.Equal("T12SR30", job.SupportTip);
    }

    [Fact]
    public void RemainingStopsAtZeroAndCompletionEndsTheEstimate()
    {
        var job = NewJob();
        // With nothing elapsed, a completed job still reports the full estimate but clears the
        // estimated completion time.
        job.CompletionDateTime = new DateTime(2026, 12, 14, 10, 0, 0);
        Assert.Equal(120, job.TimeRemainingMins);   // no elapsed time yet, so the full estimate
        Assert.Null(job.EstCompletionDateTime);

        // Once the job is complete, remaining time and material are 0 whatever elapsed and
        // consumed say.
        job.ElapsedBuildTimeMins = 100;
        job.ModelMaterialConsumed = 10;
        Assert.Equal(0, job.TimeRemainingMins);
        Assert.Equal(0.0, job.ModelMaterialRemaining);

        var running = NewJob();
        // An overrun of 130 minutes against 120 stops at 0 remaining and 100%, not a negative
        // value or more than 100%.
        running.ElapsedBuildTimeMins = 130;
        running.ModelMaterialConsumed = 50.0;
        Assert.Equal(0, running.TimeRemainingMins);
        Assert.Equal(0.0, running.ModelMaterialRemaining);
        Assert.Equal(100.0, running.PctCompleteTime);
        Assert.Equal(100.0, running.PctCompleteModelMaterial);
    }

    [Fact]
    public void ZeroEstimatesAndLayerCountsGiveZeroPercent()
    {
        // Zero material estimates and zero total layers give 0% instead of a division by zero.
        var job = new JobItem("Empty", DateTime.MinValue, 0, 0.0, 0.0, null, null, null, null);
        job.ModelMaterialConsumed = 1;
        job.CurrentLayer = 5;
        job.TotalLayers = 0;
        Assert.Equal(0.0, job.PctCompleteModelMaterial);
        Assert.Equal(0.0, job.PctCompleteLayer);
    }
}
