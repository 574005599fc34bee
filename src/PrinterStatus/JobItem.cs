/*
 * Holds the state of one print job as an object that can be serialized and bound: estimates of
 * build time and of model and support material, tip and material strings, min and max X, Y and Z
 * values, progress reports (elapsed minutes, material consumed, current layer, start and
 * completion times), and warning flags. Each stored property's setter stores a new value only when
 * it differs from the old one. It then raises PropertyChanged for itself and for each computed
 * property that reads it. Time remaining, estimated completion time, material remaining and the
 * percent-complete figures are worked out from the stored fields on every read and are never kept.
 * DeepCopy snapshots a job without its subscribers, and ReportDiffs and ToString turn jobs into
 * text.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Text;

using Telnedex.Units;

namespace Telnedex.ServiceTypes.PrinterStatus
{
/// <summary>
/// DataContractSerializer writes only members marked [DataMember], here the stored properties, so
/// the computed properties and the PropertyChanged event are not part of the contract. The
/// Namespace string sets the XML namespace of the serialized data, so both ends of an exchange must
/// use the same one.
/// </summary>
[Serializable]
[DataContract(Namespace = "http://printers.example/ns/TelnedexCore")]
public class JobItem : INotifyPropertyChanged
{                         
    /// <summary>
    /// The backing fields carry no attributes and serialization goes through the [DataMember]
    /// properties. Deserialization therefore assigns values through these setters, and each
    /// assignment can raise PropertyChanged.
    /// </summary>
    private string name;
    [DataMember]
    public string Name    
    {
        get { return name; }
        set
        {
            // String == compares contents, and null equals null, so assigning an equal string
            // returns before storing or notifying. Every stored property below follows the same
            // compare, store, notify pattern.
            if (value == name)
                return;
            name = value;
            OnPropertyChanged(NamePropertyName);
        }
    }
    
    private string owner;
    [DataMember]
    public string Owner
    {
        get { return owner; }
        set
        {
            if (value == owner)
                return;
            owner = value;
            OnPropertyChanged(OwnerPropertyName);
        }
    }
    
    private string packList;
    [DataMember]
    public string PackList
    {
        get { return packList; }
        set
        {
            if (value == packList)
                return;
            packList = value;
            OnPropertyChanged(PackListPropertyName);
        }
    }

    private string comment;
    [DataMember]
    public string Comment
    {
        get { return comment; }
        set
        {
            if (value == comment)
                return;
            comment = value;
            OnPropertyChanged(CommentPropertyName);
        }
    }
    
    private DateTime submitDateTime;
    [DataMember]
    public DateTime SubmitDateTime
    {
        get { return submitDateTime; }
        set
        {
            // DateTime == compares ticks only and ignores Kind. A value with the same ticks but a
            // different Kind is therefore neither stored nor announced.
            if (value == submitDateTime)
                return;
            submitDateTime = value;
            OnPropertyChanged(SubmitDateTimePropertyName);
        }
    }     
   
    private Int16? queueIndex = null;
    [DataMember]
    public Int16? QueueIndex
    {
        get { return queueIndex; }
        set
        {
            // For Int16? the setter returns when both values are null or both hold the same
            // number. A change from null to 0, or from 0 to null, counts as a change and is stored
            // and raised.
            if ((value == queueIndex) || (value == null) && (queueIndex == null))
                return;
            queueIndex = value;
            OnPropertyChanged(QueueIndexPropertyName);
        }
    }

    private int estBuildTimeMins;
    [DataMember]
    public int EstBuildTimeMins
    {
        get { return estBuildTimeMins; }
        set
        {
            if (value == estBuildTimeMins)
                return;
            estBuildTimeMins = value;
            OnPropertyChanged(EstBuildTimeMinsPropertyName);

            // TimeRemainingMins, EstCompletionDateTime and PctCompleteTime all read
            // estBuildTimeMins and have no backing field. They are raised here so bindings on them
            // refresh. A new computed property that reads this field needs its name raised here
            // too.
            OnPropertyChanged(TimeRemainingMinsPropertyName);
            OnPropertyChanged(EstCompletionDateTimePropertyName);
            OnPropertyChanged(PctCompleteTimePropertyName);
        }
    }

    private double estModelMaterialVol;
    [DataMember]
    public double EstModelMaterialVol
    {
        get { return estModelMaterialVol; }
        set
        {
            // Doubles compare exactly. NaN never equals itself, so assigning NaN stores it and
            // raises notifications on every set, even when NaN is already held.
            if (value == estModelMaterialVol)
                return;
            estModelMaterialVol = value;
            OnPropertyChanged(EstModelMaterialVolPropertyName);

            // ModelMaterialRemaining and PctCompleteModelMaterial both read estModelMaterialVol,
            // so they are refreshed with it.
            OnPropertyChanged(ModelMaterialRemainingPropertyName);
            OnPropertyChanged(PctCompleteModelMaterialPropertyName);
        }
    }

    private double estSupportMaterialVol;
    [DataMember]
    public double EstSupportMaterialVol
    {
        get { return estSupportMaterialVol; }
        set
        {
            if (value == estSupportMaterialVol)
                return;
            estSupportMaterialVol = value;
            OnPropertyChanged(EstSupportMaterialVolPropertyName);

            // SupportMaterialRemaining and PctCompleteSupportMaterial both read
            // estSupportMaterialVol, so they are refreshed with it.
            OnPropertyChanged(SupportMaterialRemainingPropertyName);
            OnPropertyChanged(PctCompleteSupportMaterialPropertyName);
        }
    }

    /// <summary>
    /// The total is Int16?, so it holds at most 32767 layers, while CurrentLayer is Int32?;
    /// PctCompleteLayer compares and divides the two directly.
    /// </summary>
    private Int16? totalLayers;
    [DataMember]
    public Int16? TotalLayers
    {
        get { return totalLayers; }
        set
        {
            if ((value == totalLayers) || (value == null) && (totalLayers == null))
                return;
            totalLayers = value;
            OnPropertyChanged(TotalLayersPropertyName);

            // PctCompleteLayer divides by totalLayers, so any change here must refresh it.
            OnPropertyChanged(PctCompleteLayerPropertyName);
        }
    }

    private string modelTip;
    [DataMember]
    public string ModelTip
    {
        get { return modelTip; }
        set
        {
            if (value == modelTip)
                return;
            modelTip = value;
            OnPropertyChanged(ModelTipPropertyName);
        }
    }

    private string supportTip;
    [DataMember]
    public string SupportTip
    {
        get { return supportTip; }
        set
        {
            if (value == supportTip)
                return;
            supportTip = value;
            OnPropertyChanged(SupportTipPropertyName);
        }
    }

    private string writtenBy;
    [DataMember]
    public string WrittenBy
    {
        get { return writtenBy; }
        set
        {
            if (value == writtenBy)
                return;
            writtenBy = value;
            OnPropertyChanged(WrittenByPropertyName);
        }
    }

    private string modelMaterial;
    [DataMember]
    public string ModelMaterial
    {
        get { return modelMaterial; }
        set
        {
            if (value == modelMaterial)
                return;
            modelMaterial = value;
            OnPropertyChanged(ModelMaterialPropertyName);
        }
    }

    private string supportMaterial;
    [DataMember]
    public string SupportMaterial
    {
        get { return supportMaterial; }
        set
        {
            if (value == supportMaterial)
                return;
            supportMaterial = value;
            OnPropertyChanged(SupportMaterialPropertyName);
        }
    }

    /// <summary>
    /// The six min and max values are plain stored numbers. Within this class only ReportDiffs and
    /// ToString read them, and their setters raise only their own names.
    /// </summary>
    private double minX;
    [DataMember]
    public double MinX
    {
        get { return minX; }
        set
        {
            if (value == minX)
                return;
            minX = value;
            OnPropertyChanged(MinXPropertyName);
        }
    }

    private double minY;
    [DataMember]
    public double MinY
    {
        get { return minY; }
        set
        {
            if (value == minY)
                return;
            minY = value;
            OnPropertyChanged(MinYPropertyName);
        }
    }


    private double minZ;
    [DataMember]
    public double MinZ
    {
        get { return minZ; }
        set
        {
            if (value == minZ)
                return;
            minZ = value;
            OnPropertyChanged(MinZPropertyName);
        }
    }

    private double maxX;
    [DataMember]
    public double MaxX
    {
        get { return maxX; }
        set
        {
            if (value == maxX)
                return;
            maxX = value;
            OnPropertyChanged(MaxXPropertyName);
        }
    }

    private double maxY;
    [DataMember]
    public double MaxY
    {
        get { return maxY; }
        set
        {
            if (value == maxY)
                return;
            maxY = value;
            OnPropertyChanged(MaxYPropertyName);
        }
    }

    private double maxZ;
    [DataMember]
    public double MaxZ
    {
        get { return maxZ; }
        set
        {
            if (value == maxZ)
                return;
            maxZ = value;
            OnPropertyChanged(MaxZPropertyName);
        }
    }

    /// <summary>
    /// No computed property reads startDateTime, so its setter raises only StartDateTime.
    /// </summary>
    private DateTime? startDateTime;
    [DataMember]
    public DateTime? StartDateTime
    {
        get
        {
            return startDateTime;
        }
        set
        {
            // Returns early when old and new are both null, or both set and equal. Any change from
            // null to a time, from a time to null, or between two times is stored and raised.
            if ((startDateTime == null) == (value == null) &&
                ((value == null) || (value == startDateTime)))
                return;
            startDateTime = value;
            OnPropertyChanged(StartDateTimePropertyName);
        }
    }

    /// <summary>
    /// The computed properties only test whether this field is null. Setting it back to null
    /// therefore returns them to their running estimates.
    /// </summary>
    private DateTime? completionDateTime;
    [DataMember]
    public DateTime? CompletionDateTime
    {
        get { return completionDateTime; }
        set
        {
            if ((completionDateTime == null) == (value == null) &&
                ((value == null) || (value == completionDateTime)))
                return;
            completionDateTime = value;
            OnPropertyChanged(CompletionDateTimePropertyName);

            // EstCompletionDateTime becomes null once a completion time is set. TimeRemainingMins
            // drops to 0 only if ElapsedBuildTimeMins is also set, and the material remaining
            // values only once material has been consumed. PctCompleteTime reads TimeRemainingMins.
            OnPropertyChanged(EstCompletionDateTimePropertyName);
            OnPropertyChanged(TimeRemainingMinsPropertyName);
            OnPropertyChanged(ModelMaterialRemainingPropertyName);
            OnPropertyChanged(SupportMaterialRemainingPropertyName);
            OnPropertyChanged(PctCompleteTimePropertyName);
        }
    }

    private string completionStatus;
    [DataMember]
    public string CompletionStatus
    {
        get { return completionStatus; }
        set
        {
            if (value == completionStatus)
                return;
            completionStatus = value;
            OnPropertyChanged(CompletionStatusPropertyName);
        }
    }

    /// <summary>
    /// Null means no build time has been reported. TimeRemainingMins and PctCompleteTime treat null
    /// as not started and any number, including 0, as running.
    /// </summary>
    private Int32? elapsedBuildTimeMins = null;
    [DataMember]
    public Int32? ElapsedBuildTimeMins
    {
        get
        {
            return elapsedBuildTimeMins;
        }
        set
        {
            if ((value == elapsedBuildTimeMins) || (value == null) && (elapsedBuildTimeMins == null))
                return;
            elapsedBuildTimeMins = value;
            OnPropertyChanged(ElapsedBuildTimeMinsPropertyName);

            // TimeRemainingMins, EstCompletionDateTime and PctCompleteTime each branch on
            // elapsedBuildTimeMins, so all three are raised whenever the minutes change.
            OnPropertyChanged(TimeRemainingMinsPropertyName);
            OnPropertyChanged(EstCompletionDateTimePropertyName);
            OnPropertyChanged(PctCompleteTimePropertyName);
        }
    }

    /// <summary>
    /// Computed on each read. With an estimate of 120: null elapsed gives 120, elapsed 45 gives 75,
    /// elapsed 130 gives 0, and a completion time gives 0 as long as elapsed is non-null. Elapsed
    /// exactly 120 reaches 0 through the final subtraction.
    /// </summary>
    public int TimeRemainingMins
    {
        get
        {
            if (elapsedBuildTimeMins == null)
                //not executing yet
                return estBuildTimeMins;
            else if (completionDateTime != null)
                //executed - ended
                return 0;
            else if (elapsedBuildTimeMins.Value > estBuildTimeMins)
                //executing not ended - assymptote to zero
                return 0;
            //estimate from difference
            return estBuildTimeMins - elapsedBuildTimeMins.Value;
        }
    }

    public DateTime? EstCompletionDateTime
    {
        get
        {
            // DateTime.Now makes this a local time that moves on every read, even when no
            // PropertyChanged is raised. With 75 minutes remaining at a clock time of 10:00 it
            // reads 11:15.
            if (completionDateTime != null) //estimate only until ended
                return null;
            return DateTime.Now.AddMinutes(TimeRemainingMins);
        }
    }

    /// <summary>
    /// Null means no consumption has been reported, and the remaining and percent figures treat it
    /// as not started. A value of 0.0 counts as started with nothing used, which gives the same
    /// numbers here.
    /// </summary>
    double? modelMaterialConsumed = null;
    [DataMember]
    public double? ModelMaterialConsumed    
    {
        get { return modelMaterialConsumed; }
        set
        {
            if ((value == modelMaterialConsumed) || (value == null) && (modelMaterialConsumed == null))
                return;
            modelMaterialConsumed = value;
            OnPropertyChanged(ModelMaterialConsumedPropertyName);

            OnPropertyChanged(ModelMaterialRemainingPropertyName);
            OnPropertyChanged(PctCompleteModelMaterialPropertyName);
        }
    }

    double? supportMaterialConsumed = null;
    [DataMember]
    public double? SupportMaterialConsumed
    {
        get { return supportMaterialConsumed; }
        set
        {
            if ((value == supportMaterialConsumed) || (value == null) && (supportMaterialConsumed == null))
                return;
            supportMaterialConsumed = value;
            OnPropertyChanged(SupportMaterialConsumedPropertyName);

            OnPropertyChanged(SupportMaterialRemainingPropertyName);
            OnPropertyChanged(PctCompleteSupportMaterialPropertyName);
        }
    }

    /// <summary>
    /// The null test comes first, so a finished job that never reported consumption still shows the
    /// full estimate. With an estimate of 50.0: consumed 12.5 gives 37.5, and consumed 60.0 gives
    /// 0.0 through the &gt;= branch rather than -10.0.
    /// </summary>
    public double ModelMaterialRemaining
    {
        get
        {
            if (modelMaterialConsumed == null)
                //not executing yet
                return estModelMaterialVol;
            else if (completionDateTime != null)
                //executed - ended - no remaining material (even for hole-filled parts)
                return 0.0;
            else if (modelMaterialConsumed.Value >= estModelMaterialVol)
                //executing not ended - assymptote to zero
                return 0.0;
            //estimate from difference
            return estModelMaterialVol - modelMaterialConsumed.Value;
        }
    }

    /// <summary>
    /// Mirrors ModelMaterialRemaining for support material. An estimate of 20.0 with 5.0 consumed
    /// gives 15.0, and consumption at or past 20.0 gives 0.0.
    /// </summary>
    public double SupportMaterialRemaining
    {
        get
        {
            if (supportMaterialConsumed == null)
                //not executing yet
                return estSupportMaterialVol;
            else if (completionDateTime != null)
                //executed - ended - no remaining material (even for hole-filled parts, because fully enclosed)
                return 0.0;
            else if (supportMaterialConsumed.Value >= estSupportMaterialVol)
                //executing not ended - assymptote to zero
                return 0.0;
            //estimate from difference
            return estSupportMaterialVol - supportMaterialConsumed.Value;
        }
    }

    private Int32? currentLayer = null;
    [DataMember]
    public Int32? CurrentLayer
    {
        get { return currentLayer; }
        set
        {
            if ((value == currentLayer) || (value == null) && (currentLayer == null))
                return;
            currentLayer = value;
            OnPropertyChanged(CurrentLayerPropertyName);

            // PctCompleteLayer reads currentLayer, so it is raised with every change.
            OnPropertyChanged(PctCompleteLayerPropertyName);
        }
    }

    /// <summary>
    /// Percent of estimated build time elapsed, from 0 to 100 whenever the estimate is positive.
    /// Multiplying by 100.0 first keeps the arithmetic in double, so elapsed 45 of 120 gives 37.5
    /// rather than an integer 0.
    /// </summary>
    public double PctCompleteTime
    {
        get
        {
            // An estimate of 0 with elapsed 0 or more returns 100 here, before any division. Past
            // the >= test, elapsed is below the estimate, so TimeRemainingMins is 0 only when
            // completionDateTime is set. For example, estimate 120, elapsed 90 and a completion
            // time give 100 instead of 75.
            if (elapsedBuildTimeMins == null)
                //not executing yet
                return 0.0;
            else if (elapsedBuildTimeMins.Value >= estBuildTimeMins)
                //executing not ended - assymptote to 100%
                return 100.0;
            else if (TimeRemainingMins == 0)
                //seems likely this is close enough for OVM
                return 100.0;
                
            //estimate from running proportion
            return 100.0 * elapsedBuildTimeMins.Value / estBuildTimeMins;
        }
    }

    /// <summary>
    /// A null on either side, or a total of 0, returns 0 before the division. Current 50 of 200
    /// gives 25.0, and any current layer at or above the total gives 100. This does not look at
    /// completionDateTime, so a finished job reads below 100 if its last reported layer is short of
    /// the total.
    /// </summary>
    public double PctCompleteLayer
    {
        get
        {
            if ((currentLayer == null) || (totalLayers == null) || (totalLayers.Value == 0))
                //not executing yet
                return 0.0;
            else if (currentLayer.Value >= totalLayers.Value)
                //executing not ended - assymptote to 100%
                return 100.0;
                
            //estimate from running proportion
            return 100.0 * currentLayer.Value / totalLayers.Value;
        }
    }

    /// <summary>
    /// An estimate of exactly 0.0 returns 0 even when consumption was reported, which keeps the
    /// division from yielding infinity or NaN. Consumed 12.5 of 50.0 gives 25.0. Completion time is
    /// not consulted.
    /// </summary>
    public double PctCompleteModelMaterial
    {
        get
        {
            if ((modelMaterialConsumed == null) || (estModelMaterialVol == 0.0))
                //not executing yet
                return 0.0;
            else if (modelMaterialConsumed.Value >= estModelMaterialVol)
                //executing not ended - assymptote to 100%
                return 100.0;
                
            //estimate from running proportion
            return 100.0 * modelMaterialConsumed.Value / estModelMaterialVol;
        }
    }

    /// <summary>
    /// Same rules as PctCompleteModelMaterial, applied to support material. Consumed 5.0 of 20.0
    /// gives 25.0.
    /// </summary>
    public double PctCompleteSupportMaterial
    {
        get
        {
            if ((supportMaterialConsumed == null) || (estSupportMaterialVol == 0.0))
                //not executing yet
                return 0.0;
            else if (supportMaterialConsumed.Value >= estSupportMaterialVol)
                //executing not ended - assymptote to 100%
                return 100.0;
                
            //estimate from running proportion
            return 100.0 * supportMaterialConsumed.Value / estSupportMaterialVol;
        }
    }

    /// <summary>
    /// The eight bool flags from here on are plain stored values. No computed property reads them,
    /// and each setter raises only its own name.
    /// </summary>
    private bool modelOOMWarning = false;
    [DataMember]
    public bool ModelOOMWarning
    {
        get { return modelOOMWarning; }
        set
        {
            if (value == modelOOMWarning)
                return;
            modelOOMWarning = value;
            OnPropertyChanged(ModelOOMWarningPropertyName);
        }
    }

    private bool modelOOMNextCartWarning = false;
    [DataMember]
    public bool ModelOOMNextCartWarning
    {
        get { return modelOOMNextCartWarning; }
        set
        {
            if (value == modelOOMNextCartWarning)
                return;
            modelOOMNextCartWarning = value;
            OnPropertyChanged(ModelOOMNextCartWarningPropertyName);
        }
    }

    private bool supportOOMWarning = false;
    [DataMember]
    public bool SupportOOMWarning
    {
        get { return supportOOMWarning; }
        set
        {
            if (value == supportOOMWarning)
                return;
            supportOOMWarning = value;
            OnPropertyChanged(SupportOOMWarningPropertyName);
        }
    }

    private bool supportOOMNextCartWarning = false;
    [DataMember]
    public bool SupportOOMNextCartWarning
    {
        get { return supportOOMNextCartWarning; }
        set
        {
            if (value == supportOOMNextCartWarning)
                return;
            supportOOMNextCartWarning = value;
            OnPropertyChanged(SupportOOMNextCartWarningPropertyName);
        }
    }

    private bool modelWillAutoChangeover = false;
    [DataMember]
    public bool ModelWillAutoChangeover
    {
        get { return modelWillAutoChangeover; }
        set
        {
            if (value == modelWillAutoChangeover)
                return;
            modelWillAutoChangeover = value;
            OnPropertyChanged(ModelWillAutoChangeoverPropertyName);
        }
    }

    private bool supportWillAutoChangeover = false;
    [DataMember]
    public bool SupportWillAutoChangeover
    {
        get { return supportWillAutoChangeover; }
        set
        {
            if (value == supportWillAutoChangeover)
                return;
            supportWillAutoChangeover = value;
            OnPropertyChanged(SupportWillAutoChangeoverPropertyName);
        }
    }

    private bool modelLotMismatchWarning = false;
    [DataMember]
    public bool ModelLotMismatchWarning
    {
        get { return modelLotMismatchWarning; }
        set
        {
            if (value == modelLotMismatchWarning)
                return;
            modelLotMismatchWarning = value;
            OnPropertyChanged(ModelLotMismatchWarningPropertyName);
        }
    }

    private bool supportLotMismatchWarning = false;
    [DataMember]
    public bool SupportLotMismatchWarning
    {
        get { return supportLotMismatchWarning; }
        set
        {
            if (value == supportLotMismatchWarning)
                return;
            supportLotMismatchWarning = value;
            OnPropertyChanged(SupportLotMismatchWarningPropertyName);
        }
    }

    /// <summary>
    /// The event field initializer runs before this body, so these setter calls reach the empty
    /// delegate; no subscriber can exist yet. A value equal to the field default (null, 0 or 0.0)
    /// is skipped by the setter, with the same end state. Owner, PackList, Comment, WrittenBy,
    /// QueueIndex, the progress values and the flags keep their defaults. DataContractSerializer
    /// does not call this constructor.
    /// </summary>
    public JobItem(string name, DateTime submitDateTime, int estBuildTimeMins, double estModelMaterial, double estSupportMaterial,
        string modelTip, string supportTip, string modelMaterial, string supportMaterial)
    {
        this.Name = name;
        this.SubmitDateTime = submitDateTime;
        this.EstBuildTimeMins = estBuildTimeMins;
        this.EstModelMaterialVol = estModelMaterial;
        this.EstSupportMaterialVol = estSupportMaterial;

        this.ModelTip = modelTip;
        this.SupportTip = supportTip;

        this.ModelMaterial = modelMaterial;
        this.SupportMaterial = supportMaterial;
    }

    public JobItem DeepCopy()
    {
        // MemberwiseClone copies every field, and all stored fields are strings or value types, so
        // later sets on the copy do not change the source. The copy starts with no handlers, so
        // the source's handlers don't receive the copy's change notifications.
        var j = (JobItem)MemberwiseClone();
        // A fresh empty delegate, rather than null, gives the copy the same starting handler state
        // as a newly constructed instance.
        j.PropertyChanged = delegate { };
        return j;
    }

    /// <summary>
    /// Simple detail printout to see what's changed
    /// </summary>
    /// <returns>null or detail string</returns>
    public static string ReportDiffs(JobItem ji1, JobItem ji2)
    {
        // Compares the stored fields of the two jobs directly; computed properties and subscribers
        // are not compared. Both arguments must be non-null. String fields go through StringsDiff
        // and the rest through !=. Each difference appends "Field - first/second, " in ji1/ji2
        // order, so names A and B give "Name - A/B, ".
        var s = new StringBuilder();

        if (ji1.name.StringsDiff(ji2.name))
            s.AppendFormat("Name - {0}/{1}, ", ji1.name, ji2.name);

        if (ji1.owner.StringsDiff(ji2.owner))
            s.AppendFormat("Owner - {0}/{1}, ", ji1.owner, ji2.owner);

        if (ji1.packList.StringsDiff(ji2.packList))
            s.AppendFormat("PackList - {0}/{1}, ", ji1.packList, ji2.packList);

        if (ji1.comment.StringsDiff(ji2.comment))
            s.AppendFormat("Comment - {0}/{1}, ", ji1.comment, ji2.comment);

        if (ji1.submitDateTime != ji2.submitDateTime)
            s.AppendFormat("SubmitDateTime - [{0}]/[{1}], ", ji1.submitDateTime, ji2.submitDateTime);
 
        // A change between null and a number is reported, with null formatted as an empty string.
        // For example, null and 4 give "QueueIndex - /4, ".
        if ((ji1.queueIndex != ji2.queueIndex) || (ji1.queueIndex == null) != (ji2.queueIndex == null))
            s.AppendFormat("QueueIndex - {0}/{1}, ", ji1.queueIndex, ji2.queueIndex);

        if (ji1.estBuildTimeMins != ji2.estBuildTimeMins)
            s.AppendFormat("EstBuildTimeMins - {0}/{1}, ", ji1.estBuildTimeMins, ji2.estBuildTimeMins);

        if (ji1.estModelMaterialVol != ji2.estModelMaterialVol)
            s.AppendFormat("EstModelMaterialVol - {0}/{1}, ", ji1.estModelMaterialVol, ji2.estModelMaterialVol);

        if (ji1.estSupportMaterialVol != ji2.estSupportMaterialVol)
            s.AppendFormat("EstSupportMaterialVol - {0}/{1}, ", ji1.estSupportMaterialVol, ji2.estSupportMaterialVol);

        if ((ji1.totalLayers != ji2.totalLayers) || (ji1.totalLayers == null) != (ji2.totalLayers == null))
            s.AppendFormat("TotalLayers - {0}/{1}, ", ji1.totalLayers, ji2.totalLayers);

        if (ji1.modelTip.StringsDiff(ji2.modelTip))
            s.AppendFormat("ModelTip - {0}/{1}, ", ji1.modelTip, ji2.modelTip);

        if (ji1.supportTip.StringsDiff(ji2.supportTip))
            s.AppendFormat("SupportTip - {0}/{1}, ", ji1.supportTip, ji2.supportTip);

        if (ji1.writtenBy.StringsDiff(ji2.writtenBy))
            s.AppendFormat("WrittenBy - {0}/{1}, ", ji1.writtenBy, ji2.writtenBy);

        if (ji1.modelMaterial.StringsDiff(ji2.modelMaterial))
            s.AppendFormat("ModelMaterial - {0}/{1}, ", ji1.modelMaterial, ji2.modelMaterial);

        if (ji1.supportMaterial.StringsDiff(ji2.supportMaterial))
            s.AppendFormat("SupportMaterial - {0}/{1}, ", ji1.supportMaterial, ji2.supportMaterial);

        if (ji1.minX != ji2.minX)
            s.AppendFormat("MinX - {0}/{1}, ", ji1.minX, ji2.minX);
        if (ji1.minY != ji2.minY)
            s.AppendFormat("MinY - {0}/{1}, ", ji1.minY, ji2.minY);
        if (ji1.minZ != ji2.minZ)
            s.AppendFormat("MinZ - {0}/{1}, ", ji1.minZ, ji2.minZ);

        if (ji1.maxX != ji2.maxX)
            s.AppendFormat("MaxX - {0}/{1}, ", ji1.maxX, ji2.maxX);
        if (ji1.maxY != ji2.maxY)
            s.AppendFormat("MaxY - {0}/{1}, ", ji1.maxY, ji2.maxY);
        if (ji1.maxZ != ji2.maxZ)
            s.AppendFormat("MaxZ - {0}/{1}, ", ji1.maxZ, ji2.maxZ);

        // Reported when exactly one side is null, or both are set and differ; two nulls are not
        // reported. Dates print inside brackets in the current culture's default DateTime format.
        if ((ji1.startDateTime == null != (ji2.startDateTime == null)) ||
            (ji1.startDateTime != null && ji2.startDateTime != null && ji1.startDateTime != ji2.startDateTime))
            s.AppendFormat("StartDateTime - [{0}]/[{1}], ", ji1.startDateTime, ji2.startDateTime);

        if ((ji1.completionDateTime == null != (ji2.completionDateTime == null)) ||
            (ji1.completionDateTime != null && ji2.completionDateTime != null && ji1.completionDateTime != ji2.completionDateTime))
            s.AppendFormat("CompletionDateTime - [{0}]/[{1}], ", ji1.completionDateTime, ji2.completionDateTime);

        if (ji1.completionStatus.StringsDiff(ji2.completionStatus))
            s.AppendFormat("CompletionStatus - {0}/{1}, ", ji1.completionStatus, ji2.completionStatus);

        if ((ji1.elapsedBuildTimeMins != ji2.elapsedBuildTimeMins) || (ji1.elapsedBuildTimeMins == null) != (ji2.elapsedBuildTimeMins == null))
            s.AppendFormat("ElapsedBuildTimeMins - {0}/{1}, ", ji1.elapsedBuildTimeMins, ji2.elapsedBuildTimeMins);

        if ((ji1.modelMaterialConsumed != ji2.modelMaterialConsumed) || (ji1.modelMaterialConsumed == null) != (ji2.modelMaterialConsumed == null))
            s.AppendFormat("ModelMaterialConsumed - {0}/{1}, ", ji1.modelMaterialConsumed, ji2.modelMaterialConsumed);

        if ((ji1.supportMaterialConsumed != ji2.supportMaterialConsumed) || (ji1.supportMaterialConsumed == null) != (ji2.supportMaterialConsumed == null))
            s.AppendFormat("SupportMaterialConsumed - {0}/{1}, ", ji1.supportMaterialConsumed, ji2.supportMaterialConsumed);

        if ((ji1.currentLayer != ji2.currentLayer) || (ji1.currentLayer == null) != (ji2.currentLayer == null))
            s.AppendFormat("CurrentLayer - {0}/{1}, ", ji1.currentLayer, ji2.currentLayer);

        if (ji1.modelOOMWarning != ji2.modelOOMWarning)
            s.AppendFormat("ModelOOMWarning - {0}/{1}, ", ji1.modelOOMWarning, ji2.modelOOMWarning);

        if (ji1.modelOOMNextCartWarning != ji2.modelOOMNextCartWarning)
            s.AppendFormat("ModelOOMNextCartWarning - {0}/{1}, ", ji1.modelOOMNextCartWarning, ji2.modelOOMNextCartWarning);

        if (ji1.supportOOMWarning != ji2.supportOOMWarning)
            s.AppendFormat("SupportOOMWarning - {0}/{1}, ", ji1.supportOOMWarning, ji2.supportOOMWarning);

        if (ji1.supportOOMNextCartWarning != ji2.supportOOMNextCartWarning)
            s.AppendFormat("SupportOOMNextCartWarning - {0}/{1}, ", ji1.supportOOMNextCartWarning, ji2.supportOOMNextCartWarning);

        if (ji1.modelWillAutoChangeover != ji2.modelWillAutoChangeover)
            s.AppendFormat("ModelWillAutoChangeover - {0}/{1}, ", ji1.modelWillAutoChangeover, ji2.modelWillAutoChangeover);

        if (ji1.supportWillAutoChangeover != ji2.supportWillAutoChangeover)
            s.AppendFormat("SupportWillAutoChangeover - {0}/{1}, ", ji1.supportWillAutoChangeover, ji2.supportWillAutoChangeover);

        if (ji1.modelLotMismatchWarning != ji2.modelLotMismatchWarning)
            s.AppendFormat("ModelLotMismatchWarning - {0}/{1}, ", ji1.modelLotMismatchWarning, ji2.modelLotMismatchWarning);

        if (ji1.supportLotMismatchWarning != ji2.supportLotMismatchWarning)
            s.AppendFormat("SupportLotMismatchWarning - {0}/{1}, ", ji1.supportLotMismatchWarning, ji2.supportLotMismatchWarning);

        // Returning null rather than an empty string lets callers detect no differences with a
        // null check. A non-empty result always ends with ", ".
        if (s.Length <= 0)
            return null;
        return s.ToString();
    }

    /// <summary>
    /// Simple detail printout to see what the job is doing.
    /// </summary>
    /// <returns>Detailed String representation</returns>    
    public override string ToString()
    {
        // Mixes raw fields with computed properties, so building the text evaluates
        // TimeRemainingMins, EstCompletionDateTime, the remaining values and the percent figures.
        // Because EstCompletionDateTime depends on DateTime.Now, two calls on an unchanged job can
        // differ. Null strings and nullable values print as empty brackets.
        var s = new StringBuilder(string.Format("JobItem.  Name=[{0}]", name));
        s.AppendFormat(", SubmitDateTime=[{0}]", submitDateTime);
        s.AppendFormat(", EstBuildTimeMins=[{0}]", estBuildTimeMins);
        s.AppendFormat(", EstModelMaterialVol=[{0}]", estModelMaterialVol);
        s.AppendFormat(", EstSupportMaterialVol=[{0}]", estSupportMaterialVol);
        s.AppendFormat(", ModelTip=[{0}]", modelTip);
        s.AppendFormat(", SupportTip=[{0}]", supportTip);
        s.AppendFormat(", ModelMaterial=[{0}]", modelMaterial);
        s.AppendFormat(", SupportMaterial=[{0}]", supportMaterial);
        s.AppendLine();
        s.AppendFormat("  Owner=[{0}]", owner);
        s.AppendFormat(", PackList=[{0}]", packList);
        s.AppendLine();
        s.AppendFormat("  Comment=[{0}]", comment);
        s.AppendFormat(", QueueIndex=[{0}]", queueIndex);
        s.AppendFormat(", TotalLayers=[{0}]", totalLayers);
        s.AppendFormat(", WrittenBy=[{0}]", writtenBy);
        s.AppendLine();
        s.AppendFormat("  MinX={0}, MinY={1}, MinZ={2}", minX, minY, minZ);
        s.AppendFormat(", MaxX={0}, MaxY={1}, MaxZ={2}", maxX, maxY, maxZ);
        s.AppendLine();
        s.AppendFormat("  StartDateTime=[{0}], ElapsedBuildTimeMins=[{1}], TimeRemainingMins=[{2}]", startDateTime, elapsedBuildTimeMins, TimeRemainingMins);
        s.AppendLine();
        s.AppendFormat("  EstCompletionDateTime=[{0}], CompletionDateTime[{1}], ModelMaterialConsumed=[{2}], SupportMaterialConsumed=[{3}]", 
                                                EstCompletionDateTime, CompletionDateTime, ModelMaterialConsumed, SupportMaterialConsumed);
        s.AppendLine();
        s.AppendFormat("  CompletionStatus=[{0}]", CompletionStatus);
        s.AppendLine();
        s.AppendFormat("  ModelMaterialRemaining=[{0}], SupportMaterialRemaining=[{1}]", ModelMaterialRemaining, SupportMaterialRemaining);
        s.AppendLine();
        s.AppendFormat("  CurrentLayer=[{0}], PctCompleteTime=[{1}], PctCompleteLayer=[{2}]", CurrentLayer, PctCompleteTime, PctCompleteLayer);
        s.AppendLine();
        s.AppendFormat("  PctCompleteModelMaterial=[{0}], PctCompleteSupportMaterial=[{1}]",
                                                PctCompleteModelMaterial, PctCompleteSupportMaterial);
        s.AppendFormat("  ModelOOMWarning=[{0}], SupportOOMWarning=[{1}]", 
                                                ModelOOMWarning, SupportOOMWarning);
        s.AppendFormat("  ModelWillAutoChangeover=[{0}], SupportWillAutoChangeover=[{1}]", 
                                                ModelWillAutoChangeover, SupportWillAutoChangeover);
        s.AppendFormat("  ModelLotMismatchWarning=[{0}], SupportLotMismatchWarning=[{1}]", 
                                                ModelLotMismatchWarning, SupportLotMismatchWarning);
        return s.ToString();
    }
    #region properties

    #region Property Name Constants
    /// <summary>
    /// These names are passed to OnPropertyChanged and must match the property names exactly.
    /// Bindings match PropertyChangedEventArgs.PropertyName by string, so a mismatch compiles but
    /// silently stops updates.
    /// </summary>
    const string NamePropertyName = "Name";
    const string OwnerPropertyName = "Owner";
    const string PackListPropertyName = "PackList";
    const string CommentPropertyName = "Comment";
    const string SubmitDateTimePropertyName = "SubmitDateTime";
    const string QueueIndexPropertyName = "QueueIndex";
    const string EstBuildTimeMinsPropertyName = "EstBuildTimeMins";
    const string EstModelMaterialVolPropertyName = "EstModelMaterialVol";
    const string EstSupportMaterialVolPropertyName = "EstSupportMaterialVol";
    const string TotalLayersPropertyName = "TotalLayers";
    const string ModelTipPropertyName = "ModelTip";
    const string SupportTipPropertyName = "SupportTip";
    const string WrittenByPropertyName = "WrittenBy";
    const string ModelMaterialPropertyName = "ModelMaterial";
    const string SupportMaterialPropertyName = "SupportMaterial";
    const string MinXPropertyName = "MinX";
    const string MinYPropertyName = "MinY";
    const string MinZPropertyName = "MinZ";
    const string MaxXPropertyName = "MaxX";
    const string MaxYPropertyName = "MaxY";
    const string MaxZPropertyName = "MaxZ";
    const string StartDateTimePropertyName = "StartDateTime";
    const string CompletionDateTimePropertyName = "CompletionDateTime";
    const string CompletionStatusPropertyName = "CompletionStatus";
    const string ElapsedBuildTimeMinsPropertyName = "ElapsedBuildTimeMins";
    const string TimeRemainingMinsPropertyName = "TimeRemainingMins";
    const string EstCompletionDateTimePropertyName = "EstCompletionDateTime";
    const string ModelMaterialConsumedPropertyName = "ModelMaterialConsumed";
    const string SupportMaterialConsumedPropertyName = "SupportMaterialConsumed";
    const string ModelMaterialRemainingPropertyName = "ModelMaterialRemaining";
    const string SupportMaterialRemainingPropertyName = "SupportMaterialRemaining";
    const string CurrentLayerPropertyName = "CurrentLayer";
    const string PctCompleteTimePropertyName = "PctCompleteTime";
    const string PctCompleteLayerPropertyName = "PctCompleteLayer";
    const string PctCompleteModelMaterialPropertyName = "PctCompleteModelMaterial";
    const string PctCompleteSupportMaterialPropertyName = "PctCompleteSupportMaterial";
    const string ModelOOMWarningPropertyName = "ModelOOMWarning";
    const string ModelOOMNextCartWarningPropertyName = "ModelOOMNextCartWarning";
    const string SupportOOMWarningPropertyName = "SupportOOMWarning";
    const string SupportOOMNextCartWarningPropertyName = "SupportOOMNextCartWarning";
    const string ModelWillAutoChangeoverPropertyName = "ModelWillAutoChangeover";
    const string SupportWillAutoChangeoverPropertyName = "SupportWillAutoChangeover";
    const string ModelLotMismatchWarningPropertyName = "ModelLotMismatchWarning";
    const string SupportLotMismatchWarningPropertyName = "SupportLotMismatchWarning";
    #endregion
    #region INotifyPropertyChanged implementation
    /// <summary>
    /// The empty delegate lets a constructed instance raise the event without checking for
    /// subscribers.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged = delegate { };
    void OnPropertyChanged(string prop)
    {
        // DataContractSerializer creates instances without running constructors or field
        // initializers and then calls the setters, so PropertyChanged can be null here. The check
        // keeps deserialization from throwing.
        if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(prop));
    }
    #endregion

    #endregion
    }
}
