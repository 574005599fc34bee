// A status monitor's part: it builds a printer's status, hands it on, then hands on a later
// snapshot of it and prints what changed.
using System;
using System.Net;
using Telnedex.ServiceTypes;
using Telnedex.ServiceTypes.PrinterStatus;
using Telnedex.Units;

// Fills one desktop printer's status with a running job, material levels and four cassettes, and
// passes it to a status handler. It then passes a changed deep copy, and finally checks the loaded
// model material against the job's. The handler keeps the item it saw last in a captured variable,
// so from the second call on it also prints the differences.
var status = new PrinterStatusItem(PrinterTypes.Desktop, "Lab printer", "Room 101", IPAddress.Parse("127.0.0.1"));
status.SetStatus("printing");
status.UnitSystem = UnitSystems.Metric;
status.JobName = "Bracket";
status.PctComplete = 37;
status.TimeRemaining = TimeSpan.FromMinutes(75);
status.ModelMaterialCapacity = 1500;
status.SupportMaterialCapacity = 1500;
status.ModelMaterialRemaining = 1234.56;
status.SupportMaterialRemaining = 640.2;

status.CurrentJob = new JobItem("Bracket", new DateTime(2026, 12, 14, 8, 0, 0), 120, 50.0, 12.5,
    "T16", "T12SR30", "ABS-M30", "SR-30")
{
    ElapsedBuildTimeMins = 45,
    ModelMaterialConsumed = 20.5,
    SupportMaterialConsumed = 4.0,
};

// With four cassettes, spools 0 and 1 hold support and spools 2 and 3 hold model material.
string[] names = { "SR-30", "SR-30", "ABS-M30_IVR", "ABS-M30_IVR" };
// A zero here makes the cassette below Empty rather than Material, so spools 0 and 2 show as empty
// and only spools 1 and 3 hold material.
double[] remaining = { 0.0, 640.2, 0.0, 1234.56 };
for (int spool = 0; spool < 4; spool++)
{
    status.Cassettes.Add(new CassetteItem(spool, remaining[spool] > 0 ? CassetteStatus.Material : CassetteStatus.Empty, 4)
    {
        Name = names[spool],
        ManufacLot = "LOT-" + (spool + 1),
        InitialMaterial = 1500,
        RemainingMaterial = remaining[spool],
    });
}

// The handler reads this and sets it at its end, so the first call prints no differences and the
// second compares against the first item.
PrinterStatusItem previous = null;
NextStatusEventHandler onNextStatus = (sender, e) =>
{
    PrinterStatusItem item = e.StatusItem;
    Console.Write(item.PrinterStatusSummary);
    Console.WriteLine(item.ModelVolLabel);
    Console.WriteLine(item.SupportVolLabel);
    Console.WriteLine("Active model material remaining: {0} cc", item.ActiveModelMaterialRemaining);
    // For the first item: 120 estimated minutes less 45 elapsed leaves 75, and 45 of 120 is 37.5%.
    Console.WriteLine("Job: {0} min remaining, {1:0.#}% of the time done", item.CurrentJob.TimeRemainingMins, item.CurrentJob.PctCompleteTime);
    if (previous != null)
    {
        Console.WriteLine("Differences: {0}", PrinterStatusItem.ReportDiffs(previous, item));
    }
    Console.WriteLine();
    previous = item;
};

onNextStatus(null, new NextStatusEventArgs(status));

// A deep copy, so the edits below leave status untouched and the diff report compares two separate
// items.
PrinterStatusItem later = status.DeepCopy();
later.PctComplete = 75;
later.TimeRemaining = TimeSpan.FromMinutes(30);
later.CurrentJob.ElapsedBuildTimeMins = 90;
later.CurrentJob.ModelMaterialConsumed = 41.0;
later.ModelMaterialRemaining = 1214.06;
// Spool 3 is the loaded model spool, so it is kept in step with the printer's model remaining.
later.Cassettes[3].RemainingMaterial = 1214.06;
onNextStatus(null, new NextStatusEventArgs(later));

string machineMaterial = later.Cassettes[3].Name;
// ABS-M30_IVR matches the job's ABS-M30 because the colour code after the underscore is trimmed
// before the case-blind comparison.
Console.WriteLine("Loaded model material {0} matches the job's {1}: {2}", machineMaterial, later.CurrentJob.ModelMaterial,
    machineMaterial.MachineModelMaterialMatchesJobModelMaterial(later.CurrentJob.ModelMaterial));
