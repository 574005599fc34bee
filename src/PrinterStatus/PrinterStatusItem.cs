namespace Telnedex.ServiceTypes.PrinterStatus
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Net;
    using System.Text;
    using System.Windows.Media.Imaging;
    using Telnedex.Units;
    using ResManager = Telnedex.ServiceTypes.GlobalResources.Resources;

    /// <summary>
    /// The PrinterStatusItem contains a number of properties viewable in the WSF Browser application.  It also
    /// includes a list of JobItems, a list of Cassette items, 
    /// </summary>
    public class PrinterStatusItem : INotifyPropertyChanged, IEquatable<PrinterStatusItem>
    {
        /// <summary>
        /// Used both to suppress small remaining-volume updates in the setters and in
        /// MatVolCloseToEqual. Changing it changes notifications and equality together.
        /// </summary>
        private const double MaterialVolumeTolerance = 0.01d;  // cc
        /// <summary>
        /// Used only by EqualsDataModelSubset; Equals compares temperatures exactly.
        /// </summary>
        private const double TemperatureTolerance = 2;  // Degrees C

        #region PropertyName Strings
        /// <summary>
        /// Each constant must equal the name of the property it announces, because WPF bindings and
        /// PropertyChanged listeners match on this text.
        /// </summary>
        private const string StatusDateTimePropertyName = "StatusDateTime";
        private const string IAmConfirmingRemovePropertyName = "IAmConfirmingRemove";
        private const string EstCompleteLabelPropertyName    = "EstCompleteLabel";
        private const string EstOOMLabelPropertyName         = "EstOOMLabel";
        private const string ImagePropertyName               = "Image";
        private const string ImageNoStatusPropertyName       = "ImageNoStatus";
        private const string ImageSmallPropertyName          = "ImageSmall";
        private const string JobImagePropertyName            = "JobImage";
        private const string JobNamePropertyName             = "JobName";
        private const string ModelMaterialCapacityPropertyName      = "ModelMaterialCapacity"; 
        private const string ModelMaterialRemainingPropertyName     = "ModelMaterialRemaining"; 
        private const string ModelMaterialRemainingPartPropertyName = "ModelMaterialRemainingPart"; 
        private const string ModelMaterialTypePropertyName          = "ModelMaterialType"; 
        private const string ModelVolLabelPropertyName       = "ModelVolLabel";
        private const string OOMWarningImagePropertyName     = "OOMWarningImage";
        private const string PctCompletePropertyName         = "PctComplete";
        private const string PctCompleteLabelPropertyName    = "PctCompleteLabel";
        private const string PctModelMaterialPropertyName    = "PctModelMaterial";
        private const string PctSupportMaterialPropertyName  = "PctSupportMaterial";
        private const string PrinterStatusSummaryPropertyName = "PrinterStatusSummary";
        private const string StatusPropertyName = "Status";
        private const string StatusExplanationPropertyName = "StatusExplanation";
        private const string ExplanationTypePropertyName = "ExplanationType";
        private const string StatusStringPropertyName = "StatusString";
        private const string SupportMaterialCapacityPropertyName = "SupportMaterialCapacity";
        private const string SupportMaterialRemainingPropertyName = "SupportMaterialRemaining";
        private const string SupportMaterialTypePropertyName = "SupportMaterialType";
        private const string SupportMaterialRemainingPartPropertyName = "SupportMaterialRemainingPart";
        private const string SupportVolLabelPropertyName = "SupportVolLabel";
        private const string TimeRemainingPropertyName = "TimeRemaining";
        private const string WillRunOutPropertyName = "WillRunOut";
        private const string CurrentControllerVersionPropertyName = "CurrentControllerVersion";
        private const string MaterialBayConfigPropertyName = "MaterialBayConfig";
        private const string PrinterSystemTimePropertyName = "PrinterSystemTime";
        private const string ModelTipOdometerCubicInchesPropertyName = "ModelTipOdometerCubicInches";
        private const string SupportTipOdometerCubicInchesPropertyName = "SupportTipOdometerCubicInches";
        private const string BuildTimeOdometerMinutesPropertyName = "BuildTimeOdometerMinutes";
        private const string TipOdometerMinutesPropertyName = "TipOdometerMinutes";
        private const string ModelTipPropertyName = "ModelTip";
        private const string SupportTipPropertyName = "SupportTip";
        private const string EnvelopeTempPropertyName = "EnvelopeTemp";
        private const string EnvelopeSetpointPropertyName = "EnvelopeSetpoint";
        private const string ModelHeadTempPropertyName = "ModelHeadTemp";
        private const string ModelHeadSetpointPropertyName = "ModelHeadSetpoint";
        private const string SupportHeadTempPropertyName = "SupportHeadTemp";
        private const string SupportHeadSetpointPropertyName = "SupportHeadSetpoint";
        private const string CassettesPropertyName = "Cassettes";
        private const string QueuePropertyName = "Queue";
        private const string CurrentJobPropertyName = "CurrentJob";
        private const string ErrorOrPauseTimePropertyName = "ErrorOrPauseTime";
        private const string OfflineDateTimePropertyName   = "OfflineDateTime";
        private const string ActiveModelMaterialRemainingPropertyName = "ActiveModelMaterialRemaining";
        private const string ActiveSupportMaterialRemainingPropertyName = "ActiveSupportMaterialRemaining";
        private const string ChangeModelTipWarningPropertyName    = "ChangeModelTipWarning";
        private const string ChangeSupportTipWarningPropertyName  = "ChangeSupportTipWarning";
        private const string ChangeModelMaterialWarningPropertyName   = "ChangeModelMaterialWarning";
        private const string ChangeSupportMaterialWarningPropertyName = "ChangeSupportMaterialWarning";
        #endregion

        private DateTime statusDateTime;
        private bool iAmConfirmingRemove;

        #region Data fields

        private Uri image;
        private Uri imageNoStatus;
        private Uri imageSmall;
        private BitmapSource jobImage;
        private string jobName;
        private double modelMaterialCapacity;
        private double modelMaterialRemaining; // Whole model, not just remaining of one cassette
        private double modelMaterialRemainingPart; // Model (build) part only, not support
        private string modelMaterialType;
        private Uri oomWarningImage;
        private int pctComplete;
        private PrinterStates status; 
        private string statusExplanation;
        private string explanationType;
        private double supportMaterialCapacity;
        private double supportMaterialRemaining; // Whole model, not just remaining of one cassette
        private string supportMaterialType;
        private double supportMaterialRemainingPart; // Model (build) part only, not support (IIS v.1.3+)
        private TimeSpan timeRemaining; // Estimated time remaining
        private UnitSystems unitSystem;
        private bool willRunOut;  // true, if estimated out of material before end

        // Wireless: Additional printerStatus info NOT currently sent over BlueTooth (but is in C# and WSF data model)
        private string currentControllerVersion;
        private MaterialBayConfiguration materialBayConfig;
        private DateTime? printerSystemTime;
        private double? modelTipOdometerCubicInches;
        private double? supportTipOdometerCubicInches;
        private int? buildTimeOdometerMinutes;
        private int? tipOdometerMinutes;
        private string modelTip;
        private string supportTip;
        private double envelopeTemp;
        private double envelopeSetpoint;
        private double modelHeadTemp;
        private double modelHeadSetpoint;
        private double supportHeadTemp;
        private double supportHeadSetpoint;
        #endregion

        private ObservableCollection<CassetteItem> cassettes;
        private ObservableCollection<JobItem> queue;
        private JobItem currentJob;
        private DateTime? errorOrPauseTime;
        private DateTime? offlineDateTime;   // last time printer was offline

        // Used for alert icons and alert explanations
        private bool changeModelTipWarning;
        private bool changeSupportTipWarning;
        private bool changeModelMaterialWarning;
        private bool changeSupportMaterialWarning;

        /// <summary>
        /// 
        /// </summary>
        /// <param name="printerType">From printer wsfName</param>
        /// <param name="name"></param>
        /// <param name="location"></param>
        /// <param name="ipAddress"></param>
        /// <param name="image"></param>
        /// <param name="imageNoStatus"></param>
        /// <param name="imageSmall"></param>
        /// <param name="status"></param>
        /// <param name="jobName"></param>
        /// <param name="pctCompl"></param>
        /// <param name="timeRemaining"></param>
        /// <param name="willRunOut"></param>
        /// <param name="jobImage"></param>
        /// <param name="modelRemaining"></param>
        /// <param name="supportRemaining"></param>
        /// <param name="oomWarningImage"></param>
        public PrinterStatusItem(PrinterTypes printerType, string name, string location, IPAddress ipAddress, Uri image, 
            Uri imageNoStatus, Uri imageSmall, string status, string jobName, int pctCompl, TimeSpan timeRemaining, 
            bool willRunOut, BitmapSource jobImage, int modelRemaining, int supportRemaining, Uri oomWarningImage)
        {
            this.Printer = new PrinterItem(printerType, name, location, ipAddress);
            // Don't want to set these in PrinterItem because it is used for Favorites too
            this.Image           = image;
            this.ImageNoStatus   = imageNoStatus;
            this.ImageSmall      = imageSmall;
            // The status text goes through ToPrinterState along with a note naming this
            // constructor and printer. StatusExplanation and ExplanationType stay null here, while
            // the other constructor sets them to empty strings.
            this.Status          = status.ToPrinterState(
                string.Format("from PrinterStatusItem constructor with Printer=[{0}]", name));
            this.JobName         = jobName;
            this.PctComplete     = pctCompl;
            this.TimeRemaining   = timeRemaining;
            this.WillRunOut      = willRunOut;
            this.JobImage        = jobImage;
            // The remaining values arrive as ints, so any nonzero value is more than 0.01 from the
            // default 0 and is stored, while 0 leaves the field at 0.
            this.ModelMaterialRemaining   = modelRemaining;
            this.SupportMaterialRemaining = supportRemaining;
            this.OOMWarningImage = oomWarningImage;
            this.CurrentControllerVersion = "";

            // Cassettes and Queue have no setter, so bound lists see these collections until
            // CopyFromWithoutPrinter replaces them.
            this.cassettes = new ObservableCollection<CassetteItem>();
            this.queue = new ObservableCollection<JobItem>();
        }

        /// <summary>
        /// </summary>
        /// <param name="printerType">From printer wsfName</param>
        /// <param name="name"></param>
        /// <param name="location"></param>
        /// <param name="ipAddress"></param>
        public PrinterStatusItem(PrinterTypes printerType, string name, string location, IPAddress ipAddress)
        {
            // Printer name from config file with last known IP address.
            this.Printer = new PrinterItem(printerType, name, location, ipAddress);
            this.Status = ""
                .ToPrinterState(
                    string.Format("from PrinterStatusItem constructor (empty status) with Printer=[{0}]", name));
            // TimeRemaining and JobImage already hold these values, so nothing is raised for them.
            // JobName, StatusExplanation and ExplanationType change from null to the empty string
            // and do raise.
            this.TimeRemaining = new TimeSpan();
            this.JobName       = "";
            this.JobImage      = null;
            this.StatusExplanation = "";
            this.ExplanationType = "";  
            this.cassettes     = new ObservableCollection<CassetteItem>();
            this.queue         = new ObservableCollection<JobItem>();
        }

        /// <summary>
        /// Called by ssWebSvr for BlueTooth and wifi ssWebSvr.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // An obj of another type becomes null through the as cast and therefore compares
            // unequal.
            return this.Equals(obj as PrinterStatusItem);
        }

        /// <summary>
        /// Called by EqualsDataModelSubset, wifi ssWebSvr and WSF.
        /// </summary>
        /// <param name="psi"></param>
        /// <returns></returns>
        public bool Equals(PrinterStatusItem psi)
        {
            if (object.ReferenceEquals(psi, null)) return false;

            // Text, status, time remaining, bay config, printer time, odometers, tips,
            // temperatures and setpoints are compared exactly. Material volumes are compared
            // within MaterialVolumeTolerance. Images, JobImageHash, UnitSystem, WillRunOut,
            // StatusDateTime, ErrorOrPauseTime, OfflineDateTime, controller version, warning
            // flags, Printer, cassettes, queue and CurrentJob are not compared, so items differing
            // only in those are equal.
            return 
                this.jobName == psi.jobName &&
                this.status == psi.status &&
                this.pctComplete == psi.pctComplete &&
                this.statusExplanation == psi.statusExplanation &&
                this.explanationType == psi.explanationType &&
                this.timeRemaining == psi.timeRemaining &&
                this.materialBayConfig == psi.materialBayConfig &&

                this.printerSystemTime == psi.printerSystemTime &&  // Changes printed 2x when printer going offline if only this differs
                this.modelTipOdometerCubicInches == psi.modelTipOdometerCubicInches &&
                this.supportTipOdometerCubicInches == psi.supportTipOdometerCubicInches &&
                this.buildTimeOdometerMinutes == psi.buildTimeOdometerMinutes &&
                this.tipOdometerMinutes == psi.tipOdometerMinutes &&
                this.modelTip == psi.modelTip &&
                this.supportTip == psi.supportTip &&
                this.modelMaterialType == psi.modelMaterialType &&
                this.supportMaterialType == psi.supportMaterialType &&
                this.envelopeTemp == psi.envelopeTemp &&
                this.envelopeSetpoint == psi.envelopeSetpoint &&
                this.modelHeadTemp == psi.modelHeadTemp &&
                this.modelHeadSetpoint == psi.modelHeadSetpoint &&
                this.supportHeadTemp == psi.supportHeadTemp &&
                this.supportHeadSetpoint == psi.supportHeadSetpoint &&

                this.MatVolCloseToEqual(modelMaterialCapacity, psi.modelMaterialCapacity) &&
                this.MatVolCloseToEqual(supportMaterialCapacity, psi.supportMaterialCapacity) &&
                this.MatVolCloseToEqual(modelMaterialRemaining, psi.modelMaterialRemaining) &&
                this.MatVolCloseToEqual(supportMaterialRemaining, psi.supportMaterialRemaining) &&
                this.MatVolCloseToEqual(modelMaterialRemainingPart, psi.modelMaterialRemainingPart) &&
                this.MatVolCloseToEqual(supportMaterialRemainingPart, psi.supportMaterialRemainingPart);
        }
        #region Public Properties
        // Datamodel monitoring status dateTime - !!!Not sent over BlueTooth
        public DateTime StatusDateTime
        {
            get
            {
                return this.statusDateTime;
            }
            set
            {
                // Like the other setters, this assigns and raises only on a change, so assigning
                // the current value is silent.
                if (value != this.statusDateTime)
                {
                    this.statusDateTime = value;
                    this.OnPropertyChanged(StatusDateTimePropertyName);
                }
            }
        }


        public bool IAmConfirmingRemove
        {
            get
            {
                return this.iAmConfirmingRemove;
            }
            set
            {
                if (value != this.iAmConfirmingRemove)
                {
                    this.iAmConfirmingRemove = value;
                    this.OnPropertyChanged(IAmConfirmingRemovePropertyName);
                }
            }
        }

        public string EstCompleteLabel
        {
            get
            {
                // Only the empty string counts as no job, so a null JobName still produces the
                // label. The text is built from DateTime.Now on every read, and only a
                // TimeRemaining change raises a notification for it.
                if (this.JobName != "")
                {
                    DateTime now = DateTime.Now;
                    // DateTime.Add throws ArgumentOutOfRangeException if TimeRemaining carries the
                    // result past DateTime.MaxValue. A negative TimeRemaining gives a time in the
                    // past.
                    DateTime estComplete = now.Add(this.TimeRemaining);
                    StringBuilder sb = new StringBuilder(string.Format("{0}:  ", ResManager.PSI_EstCompl));
                    bool hasAppended = false;

                    // The weekday appears only when the finish falls on another local date. At
                    // 10:00 PM with 3 hours left, the label shows the next weekday and 1:00 AM. At
                    // 9:00 AM with 3 hours left, it shows only 12:00 PM.
                    if (now.Date != estComplete.Date)
                    {
                        sb.AppendFormat("{0}", estComplete.ToString("ddd"));
                        hasAppended = true;
                    }

                    // From 144 hours (6 days) left, the day of month and month abbreviation follow
                    // the weekday. Since that much time always crosses a date, the weekday is then
                    // always present too.
                    if (this.timeRemaining.TotalHours >= 24.0d * 6.0d)
                    {
                        sb.AppendFormat(" {0}", estComplete.ToString("d-MMM"));
                        hasAppended = true;
                    }

                    // The ", " goes between the date part and the time only when a date part was
                    // written, so a same-day finish shows just the time after the caption.
                    if (hasAppended) sb.Append(", ");

                    sb.Append(estComplete.ToString("h:mm tt"));

                    return sb.ToString();
                }

                return "";
            }
        }

        public string EstOOMLabel
        {
            get
            {
                // Same layout as EstCompleteLabel but with the out-of-material caption and no
                // JobName test, so it returns text even when there is no job. PrinterStatusSummary
                // reads it only when WillRunOut is true.
                DateTime now = DateTime.Now;
                DateTime estComplete = now.Add(this.TimeRemaining);
                StringBuilder sb = new StringBuilder(string.Format("{0}:  ", ResManager.PSI_EstOOM));
                bool hasAppended = false;

                if (now.Date != estComplete.Date)
                {
                    sb.AppendFormat("{0}", estComplete.ToString("ddd"));
                    hasAppended = true;
                }

                if (this.timeRemaining.TotalHours >= 24.0d * 6.0d)
                {
                    sb.AppendFormat(" {0}", estComplete.ToString("d-MMM"));
                    hasAppended = true;
                }

                if (hasAppended) sb.Append(", ");

                sb.Append(estComplete.ToString("h:mm tt"));

                return sb.ToString();
            }
        }
        
        // Graphics sent from printer (DataModel/BlueTooth)
        public Uri Image
        {
            get
            {
                return this.image;
            }
            set
            {
                if (value != this.image)
                {
                    this.image = value;
                    this.OnPropertyChanged(ImagePropertyName);
                }
            }
        }

        public Uri ImageNoStatus
        {
            get
            {
                return this.imageNoStatus;
            }
            set
            {
                if (value != this.imageNoStatus)
                {
                    this.imageNoStatus = value;
                    this.OnPropertyChanged(ImageNoStatusPropertyName);
                }
            }
        }

        public Uri ImageSmall
        {
            get
            {
                return this.imageSmall;
            }
            set
            {
                if (value != this.imageSmall)
                {
                    this.imageSmall = value;
                    this.OnPropertyChanged(ImageSmallPropertyName);
                }
            }
        }

        // Graphics sent from printer (DataModel/BlueTooth)
        public BitmapSource JobImage
        {
            get
            {
                return this.jobImage;
            }
            set
            {
                if (value != this.jobImage)
                {
                    this.jobImage = value;
                    this.OnPropertyChanged(JobImagePropertyName);
                }
            }
        }

        // !!!Not sent to app over BlueTooth (DataModel) - client to client (wifi) only.  But, Equals method
        // doesn't include it, so BlueTooth never notifies PSI change when JobImageHash changes. 
        // For client to client (wifi) ssWebSvr already sent it in DataModel if necessary, but needed
        // here for ssDesktop and ssDesktopStandAlone or if after ssWebSvr restart.

        public int JobImageHash
        { get; set; }

        /// <summary>
        /// Called by WSF and ssWebSvr.
        /// !!!Not sent over BlueTooth.
        /// </summary>
        public string JobName
        {
            get 
            {
                return this.jobName;
            }
            set
            {
                if (value != this.jobName)
                {
                    this.jobName = value;
                    this.OnPropertyChanged(JobNamePropertyName);
                    this.OnPropertyChanged(PrinterStatusSummaryPropertyName);
                }
            }
        }

        /// <summary>
        /// Called by ssWebSvr.  Never sent over BlueTooth.
        /// </summary>
        public double ModelMaterialCapacity
        {
            get
            {
               return this.modelMaterialCapacity;
            }
 
            set
            {
                if (value != this.modelMaterialCapacity)
                {
                    this.modelMaterialCapacity = value; 
                    // Capacity feeds PctModelMaterial and the summary but not ModelVolLabel, which
                    // reads only the remaining volume.
                    this.OnPropertyChanged(ModelMaterialCapacityPropertyName);
                    this.OnPropertyChanged(PctModelMaterialPropertyName);
                    this.OnPropertyChanged(PrinterStatusSummaryPropertyName);
                }
            }
        }

        public double ModelMaterialRemaining
        {
            get
            {
                return this.modelMaterialRemaining;
            }

            set
            {
                // A change of 0.01 or less is dropped and the old value kept, so small steps add
                // up before anything is stored. Starting from 10.000, setting 10.008 keeps 10.000,
                // and a later 10.016 is stored. A NaN value never passes this test and is never
                // stored.
                if (Math.Abs(value - this.modelMaterialRemaining) > MaterialVolumeTolerance)
                {
                    this.modelMaterialRemaining = value;
                    
                    this.OnPropertyChanged(ModelMaterialRemainingPropertyName);
                    this.OnPropertyChanged(ModelVolLabelPropertyName);
                    this.OnPropertyChanged(PctModelMaterialPropertyName);
                    this.OnPropertyChanged(PrinterStatusSummaryPropertyName);
                }
            }
        }


        // !!!Not sent over BlueTooth - doesn't affect WSF, so not changed to ssWebSvr dependency
        public double ModelMaterialRemainingPart
        {
            get
            {
                return this.modelMaterialRemainingPart;
            }

            set
            {
                // Same tolerance rule as ModelMaterialRemaining: changes of 0.01 or less are not
                // stored. Only this property's own name is raised, since no label or summary reads
                // it.
                if (Math.Abs(value - this.modelMaterialRemainingPart) > MaterialVolumeTolerance)
                {
                    this.modelMaterialRemainingPart = value;
                    this.OnPropertyChanged(ModelMaterialRemainingPartPropertyName);
                }
            }
        }

        public string ModelMaterialType
        {
            get
            {
                return this.modelMaterialType;
            }
            set
            {
                if (value != this.modelMaterialType)
                {
                    this.modelMaterialType = value;
                    this.OnPropertyChanged(ModelMaterialTypePropertyName);
                }
            }
        }

        public string ModelVolLabel
        {
            get
            {
                double volUnit;        // Vol value in sys units
                string units;                           // Either cc or "in 3"

                DisplayUnits.ConvertFromInternalToDisplay(
                    this.unitSystem,                    // USystem - English or metric
                    DisplayUnitTypes.Volume,            // UType - Volume for vol labels, or Len
                    this.modelMaterialRemaining,        // Internal value to be converted
                    out volUnit,                        // userUnit - Len val in ss sys units
                    out units);		                    // optional with Volume UType - Either cc or "in3"

                // English shows up to two decimals without grouping, so 12.345 shows as 12.35.
                // Otherwise it groups thousands with one decimal, so 1234.56 shows as 1,234.6.
                // Separators follow the current culture.
                string numFormat = this.unitSystem == UnitSystems.English ? "{0} - {1:0.##} {2}" : "{0} - {1:#,0.#} {2}";
                return string.Format(numFormat, ResManager.PSI_Model, volUnit, units);
            }
        }

        public Uri OOMWarningImage
        {
            get
            {
                return this.oomWarningImage;
            }
            set
            {
                if (value != this.oomWarningImage)
                {
                    this.oomWarningImage = value;
                    this.OnPropertyChanged(OOMWarningImagePropertyName);
                }
            }
        }


        /// <summary>
        /// Called by WSF only.
        /// !!!Not sent over BlueTooth.
        /// </summary>
        public int PctComplete
        {
            get
            {
                return this.pctComplete;
            }
            set
            {
                if (value != this.pctComplete)
                {
                    this.pctComplete = value;
                    this.OnPropertyChanged(PctCompletePropertyName);
                    // PctCompleteLabel formats this value, so it is raised along with PctComplete
                    // and the summary.
                    this.OnPropertyChanged(PctCompleteLabelPropertyName);
                    this.OnPropertyChanged(PrinterStatusSummaryPropertyName);
                }
            }
        }

        public string PctCompleteLabel
        {
            get
            {
                return string.Format(ResManager.PSI_PctComplete, this.PctComplete);
            }
        }

        // !!!For StatusList ToolTip only - consumed in WSF only
        public int PctModelMaterial
        {
            get
            {
                // Zero capacity is tested before the division. Otherwise the quotient would be
                // infinite or NaN, and the int cast would not give a usable percentage.
                if (this.modelMaterialCapacity == 0.0d)
                {
                    return 0;
                }

                // Remaining at or above capacity caps at 100, and negative remaining floors at 0,
                // so the result stays within 0 to 100.
                if (this.modelMaterialRemaining >= this.modelMaterialCapacity)
                {
                    return 100;
                }

                if (this.modelMaterialRemaining < 0.0d)
                {
                    return 0;
                }

                // The cast truncates: 99.9 of 100 gives 99 and 1 of 3 gives 33. So 100 shows only
                // once remaining reaches capacity.
                return (int)((this.modelMaterialRemaining / this.modelMaterialCapacity) * 100.0d);
            }
        }

        // !!!For StatusList ToolTip only - consumed in WSF only
        public int PctSupportMaterial
        {
            get
            {
                // Same order and limits as PctModelMaterial: zero capacity gives 0 before any
                // division, and the result stays within 0 to 100.
                if (this.supportMaterialCapacity == 0.0d)
                {
                    return 0;
                }

                if (this.supportMaterialRemaining >= this.supportMaterialCapacity)
                {
                    return 100;
                }

                if (this.supportMaterialRemaining < 0.0d)
                {
                    return 0;
                }

                return (int)((this.supportMaterialRemaining / this.supportMaterialCapacity) * 100.0d);
            }
        }

        /// <summary>
        /// GeneralPropertyDataModel has Printer as a setter in SsFactoryLib, but getter is not called in ssWebSvr 
        /// or anywhere.  Called in WSF browser, Client apps and also in ssWebSvr to help construct 
        /// DataModel.Printer (which is ultimately sent to WSF browser).
        /// </summary>
        public PrinterItem Printer { get; protected set; }

        /// <summary>
        /// Called by WSF and ssWebSvr in PrinterStatusPropertyChanged events to determine whether the property 
        /// that changed (ultimately) is non-stateful, and should therefore be sent over in the Data Model.
        /// 
        /// Printer name/IPaddress changes in WSF - not sent via ssWebSvr or BlueTooth
        /// PrinterIcons images changes in WSF - not sent via ssWebSvr or BlueTooth
        /// 
        /// </summary>
        public string PrinterStatusSummary
        {
            get
            {
                // Every part ends with AppendLine, so the text ends in a line break. Any value
                // read here needs its setter to raise PrinterStatusSummaryPropertyName. The
                // JobName, PctComplete, Status, WillRunOut, TimeRemaining and material capacity
                // and remaining setters do this.
                StringBuilder sb = new StringBuilder();

                sb.AppendFormat("{0}:  {1}", ResManager.PSI_Status, this.Status.ToLocalizedString()); 
                sb.AppendLine();

                // While sending a job we may have a JobName, but not IsPrinting
                if (this.JobName != "")  // Sometimes empty along with IsPrinting to accomodate repeated PrinterDetails
                {
                    sb.AppendFormat("{0}:  {1}, {2}", ResManager.PSI_Job, this.JobName, this.PctCompleteLabel);
                    sb.AppendLine();
                }

                // No estimate line is written when there is no job name or when the status is
                // Complete, Available or Finishing.
                if (this.JobName != "" &&
                    this.Status != PrinterStates.Complete && 
                    this.Status != PrinterStates.Available &&
                    this.Status != PrinterStates.Finishing)
                {
                    if (this.WillRunOut)
                        sb.Append(this.EstOOMLabel);
                    else
                        sb.Append(this.EstCompleteLabel);

                    sb.AppendLine();
                }

                // Material percentages are left out only for NotAvailable, the status
                // ClearAndDefaultDisconnected sets when disconnecting.
                if (this.Status != PrinterStates.NotAvailable)
                {
                    sb.AppendFormat(ResManager.PSI_ModelMaterialRemaining, this.PctModelMaterial); 
                    sb.AppendLine();
                    sb.AppendFormat(ResManager.PSI_SupportMaterialRemaining, this.PctSupportMaterial); 
                    sb.AppendLine();
                }

                return sb.ToString();
            }
        }

        public PrinterStates Status
        {
            get
            {
                return this.status;
            }
            set
            {
                if (value != this.status)
                {
                    this.status = value;
                    // StatusString and PrinterStatusSummary both derive from status, so both are
                    // raised with it.
                    this.OnPropertyChanged(StatusPropertyName);
                    this.OnPropertyChanged(PrinterStatusSummaryPropertyName);
                    this.OnPropertyChanged(StatusStringPropertyName);
                }
            }
        }

        public string StatusExplanation
        {
            get
            {
                return this.statusExplanation;
            }
            set
            {
                if (value != this.statusExplanation)
                {
                    this.statusExplanation = value;
                    this.OnPropertyChanged(StatusExplanationPropertyName);
                }
            }
        }

        /// <summary>
        /// All languages
        /// </summary>
        public string ExplanationType
        {
            get
            {
                return this.explanationType;
            }
            set
            {
                if (value != this.explanationType)
                {
                    this.explanationType = value;
                    this.OnPropertyChanged(ExplanationTypePropertyName);
                }
            }
        }

        public string StatusString
        {
            get
            {
                return status.ToLocalizedString();
            }
        }

        /// <summary>
        /// Added in BuildForAPI
        /// For SEREBII-357 - ssWebSvr enhancements
        /// </summary>
        public double SupportMaterialCapacity
        {
            get
            {
                return this.supportMaterialCapacity;
            }

            set
            {
                if (value != this.supportMaterialCapacity)
                {
                    this.supportMaterialCapacity = value;
                    // Same dependencies as ModelMaterialCapacity: the support percentage and the
                    // summary, not SupportVolLabel.
                    this.OnPropertyChanged(SupportMaterialCapacityPropertyName);
                    this.OnPropertyChanged(PctSupportMaterialPropertyName);
                    this.OnPropertyChanged(PrinterStatusSummaryPropertyName);
                }
            }
        }

        public double SupportMaterialRemaining
        {
            get
            {
                return this.supportMaterialRemaining;
            }

            set
            {
                // Same tolerance rule as ModelMaterialRemaining: from 10.000, a new value of
                // 10.008 is not stored.
                if (Math.Abs(value - this.supportMaterialRemaining) > MaterialVolumeTolerance)
                {
                    this.supportMaterialRemaining = value;
                    this.OnPropertyChanged(SupportMaterialRemainingPropertyName);
                    this.OnPropertyChanged(SupportVolLabelPropertyName);
                    this.OnPropertyChanged(PctSupportMaterialPropertyName);
                    this.OnPropertyChanged(PrinterStatusSummaryPropertyName);
                }
            }
        }

        /// <summary>
        /// For SEREBII-357 - ssWebSvr enhancements
        /// </summary>
        public string SupportMaterialType
        {
            get
            {
                return this.supportMaterialType;
            }
            set
            {
                if (value != this.supportMaterialType)
                {
                    this.supportMaterialType = value;
                    this.OnPropertyChanged(SupportMaterialTypePropertyName);
                }
            }
        }

        // !!!Not sent over BlueTooth - doesn't affect WSF, so not changed to ssWebSvr dependency
        public double SupportMaterialRemainingPart
        {
            get
            {
                return this.supportMaterialRemainingPart;
            }

            set
            {
                // Same tolerance rule as the other remaining-volume setters; only this property's
                // own name is raised.
                if (Math.Abs(value - this.supportMaterialRemainingPart) > MaterialVolumeTolerance)
                {
                    this.supportMaterialRemainingPart = value;
                    this.OnPropertyChanged(SupportMaterialRemainingPartPropertyName);
                }
            }
        }

        public string SupportVolLabel
        {
            get
            {
                double volUnit;        // Vol value in sys units
                string units;                           // Either cc or "in 3"

                DisplayUnits.ConvertFromInternalToDisplay(
                    this.unitSystem,                    // USystem - English or metric
                    DisplayUnitTypes.Volume,            // UType - Volume for vol labels, or Len
                    this.supportMaterialRemaining,      // Internal value to be converted
                    out volUnit,                        // userUnit - Len val in ss sys units
                    out units);		                    // optional with Volume UType - Either cc or "in3"

                // Same formats as ModelVolLabel: English 12.345 shows as 12.35; otherwise 1234.56
                // shows as 1,234.6.
                string numFormat = this.unitSystem == UnitSystems.English ? "{0} - {1:0.##} {2}" : "{0} - {1:#,0.#} {2}";
                return string.Format(numFormat, ResManager.PSI_Support, volUnit, units);
            }
        }

        //DataProperty - How much longer is printer expected to print job in progress
        public TimeSpan TimeRemaining
        {
            get
            {
                return this.timeRemaining;
            }
            set
            {
                if (!value.Equals(this.timeRemaining))
                {
                    this.timeRemaining = value;
                    // It seems these two UI element changed methods need to run first
                    this.OnPropertyChanged(EstCompleteLabelPropertyName);
                    this.OnPropertyChanged(EstOOMLabelPropertyName);
                    this.OnPropertyChanged(PrinterStatusSummaryPropertyName);
                    this.OnPropertyChanged(TimeRemainingPropertyName);
                }
            }
        }

        /// <summary>
        /// EnglishUS or Metric
        /// </summary>
        public UnitSystems UnitSystem
        {
            get
            {
                return this.unitSystem;
            }
            set
            {
                // Only the two volume labels depend on the unit system. The summary shows
                // percentages, which do not depend on it, so the summary is not raised.
                if (value != this.unitSystem)
                {
                    this.unitSystem = value;

                    // Note: When user changes units, UnitSystem will change, causing UI to update labels
                    this.OnPropertyChanged(ModelVolLabelPropertyName);  
                    this.OnPropertyChanged(SupportVolLabelPropertyName); 
                }
            }
        }

        public bool WillRunOut
        {
            get
            {
                return this.willRunOut;
            }
            set
            {
                if (value != this.willRunOut)
                {
                    this.willRunOut = value;
                    this.OnPropertyChanged(WillRunOutPropertyName);
                    this.OnPropertyChanged(PrinterStatusSummaryPropertyName);
                }
            }
        }

        /// <summary>
        /// Added in BuildForAPI
        /// </summary>
        public string CurrentControllerVersion
        {
            get
            {
                return currentControllerVersion;
            }
            set
            {
                if (value != this.currentControllerVersion)
                {
                    currentControllerVersion = value;
                    this.OnPropertyChanged(CurrentControllerVersionPropertyName);
                }
            }
        }

        /// <summary>
        /// Added in BuildForAPI
        /// </summary>
        public MaterialBayConfiguration MaterialBayConfig
        {
            get
            {
                return materialBayConfig;
            }
            set
            {
                if (value != materialBayConfig)
                {
                    materialBayConfig = value;
                    this.OnPropertyChanged(MaterialBayConfigPropertyName);
                }
            }
        }

        /// <summary>
        /// Added in BuildForAPI
        /// </summary>
        public DateTime? PrinterSystemTime
        {
            get
            {
                return printerSystemTime;
            }
            set
            {
                // Raises on any change of the nullable value, including null to a time and a time
                // to null. Equal times, or null to null, raise nothing.
                if ((value != printerSystemTime)
                    && ((value == null && printerSystemTime != null)
                    || (value != null && value != printerSystemTime)))
                {
                    printerSystemTime = value;
                    this.OnPropertyChanged(PrinterSystemTimePropertyName);
                }
            }
        }

        /// <summary>
        /// Added in BuildForAPI
        /// </summary>
        public double? ModelTipOdometerCubicInches
        {
            get
            {
                return modelTipOdometerCubicInches;
            }
            set
            {
                if (value != modelTipOdometerCubicInches)
                {
                    modelTipOdometerCubicInches = value;
                    this.OnPropertyChanged(ModelTipOdometerCubicInchesPropertyName);
                }
            }
        }

        /// <summary>
        /// Added in BuildForAPI
        /// </summary>
        public double? SupportTipOdometerCubicInches
        {
            get
            {
                return supportTipOdometerCubicInches;
            }
            set
            {
                if (value != supportTipOdometerCubicInches)
                {
                    supportTipOdometerCubicInches = value;
                    this.OnPropertyChanged(SupportTipOdometerCubicInchesPropertyName);
                }
            }
        }

        /// <summary>
        /// Added in BuildForAPI
        /// </summary>
        public int? BuildTimeOdometerMinutes
        {
            get
            {
                return buildTimeOdometerMinutes;
            }
            set
            {
                if (value != buildTimeOdometerMinutes)
                {
                    buildTimeOdometerMinutes = value;
                    this.OnPropertyChanged(BuildTimeOdometerMinutesPropertyName);
                }
            }
        }

        /// <summary>
        /// Added in BuildForAPI
        /// </summary>
        public int? TipOdometerMinutes
        {
            get
            {
                return tipOdometerMinutes;
            }
            set
            {
                if (value != tipOdometerMinutes)
                {
                    tipOdometerMinutes = value;
                    this.OnPropertyChanged(TipOdometerMinutesPropertyName);
                }
            }
        }

        /// <summary>
        /// Added in BuildForAPI
        /// </summary>
        public string ModelTip
        {
            get
            {
                return modelTip;
            }
            set
            {
                if (value != modelTip)
                {
                    modelTip = value;
                    this.OnPropertyChanged(ModelTipPropertyName);
                }
            }
        }

        /// <summary>
        /// Added in BuildForAPI
        /// </summary>
        public string SupportTip
        {
            get
            {
                return supportTip;
            }
            set
            {
                if (value != supportTip)
                {
                    supportTip = value;
                    this.OnPropertyChanged(SupportTipPropertyName);
                }
            }
        }
        
        /// <summary>
        /// Added in BuildForAPI
        /// </summary>
        public double EnvelopeTemp
        {
            get
            {
                return envelopeTemp;
            }
            set
            {
                if (value != envelopeTemp)
                {
                    envelopeTemp = value;
                    this.OnPropertyChanged(EnvelopeTempPropertyName);
                }
            }
        }

        /// <summary>
        /// Added in BuildForAPI
        /// </summary>
        public double EnvelopeSetpoint
        {
            get
            {
                return envelopeSetpoint;
            }
            set
            {
                if (value != envelopeSetpoint)
                {
                    envelopeSetpoint = value;
                    this.OnPropertyChanged(EnvelopeSetpointPropertyName);
                }
            }
        }

        /// <summary>
        /// Added in BuildForAPI
        /// </summary>
        public double ModelHeadTemp
        {
            get
            {
                return modelHeadTemp;
            }
            set
            {
                if (value != modelHeadTemp)
                {
                    modelHeadTemp = value;
                    this.OnPropertyChanged(ModelHeadTempPropertyName);
                }
            }
        }

        /// <summary>
        /// Added in BuildForAPI
        /// </summary>
        public double ModelHeadSetpoint
        {
            get
            {
                return modelHeadSetpoint;
            }
            set
            {
                if (value != modelHeadSetpoint)
                {
                    modelHeadSetpoint = value;
                    this.OnPropertyChanged(ModelHeadSetpointPropertyName);
                }
            }
        }

        /// <summary>
        /// Added in BuildForAPI
        /// </summary>
        public double SupportHeadTemp
        {
            get
            {
                return supportHeadTemp;
            }
            set
            {
                if (value != supportHeadTemp)
                {
                    supportHeadTemp = value;
                    this.OnPropertyChanged(SupportHeadTempPropertyName);
                }
            }
        }

        /// <summary>
        /// Added in BuildForAPI
        /// </summary>
        public double SupportHeadSetpoint
        {
            get
            {
                return supportHeadSetpoint;
            }
            set
            {
                if (value != supportHeadSetpoint)
                {
                    supportHeadSetpoint = value;
                    this.OnPropertyChanged(SupportHeadSetpointPropertyName);
                }
            }
        }

        /// <summary>
        /// Setter never called
        /// </summary>
        public ObservableCollection<CassetteItem> Cassettes
        {
            get
            {
                return this.cassettes;
            }
        }

        /// <summary>
        /// Setter never called
        /// </summary>
        public ObservableCollection<JobItem> Queue
        {
            get
            {
                return this.queue;
            }
        }

        public JobItem CurrentJob
        {
            get
            {
                return this.currentJob;
            }
            set
            {
                if (value != this.currentJob)
                {
                    this.currentJob = value;
                    this.OnPropertyChanged(CurrentJobPropertyName);
                }
            }
        }

        /// <summary>
        /// Times when the printer's currentJob didn't begin in state {Scanning, Pausing, Paused, Error, Removing}
        /// </summary>
        public DateTime? ErrorOrPauseTime
        {
            get
            {
                return this.errorOrPauseTime;
            }
            set
            {
                // Same rule as PrinterSystemTime: any change between null and a time, or between
                // two different times, raises; equal values do not.
                if ((value != this.errorOrPauseTime)
                    && ((value == null && this.errorOrPauseTime != null)
                    || (value != null && value != this.errorOrPauseTime)))
                {
                    this.errorOrPauseTime = value;
                    this.OnPropertyChanged(ErrorOrPauseTimePropertyName);
                }
            }
        }

        // !!!Data Model Monitoring only - not sent over BlueTooth
        /// <summary>
        /// Time when printer went offline last time (were printing)
        /// </summary>
        public DateTime? OfflineDateTime
        {
            get
            {
                return this.offlineDateTime;
            }
            set
            {
                // Same nullable change rule as PrinterSystemTime.
                if ((value != this.offlineDateTime)
                    && ((value == null && this.offlineDateTime != null)
                    || (value != null && value != this.offlineDateTime)))
                {
                    this.offlineDateTime = value;
                    this.OnPropertyChanged(OfflineDateTimePropertyName);
                }
            }
        }

        /// <summary>
        /// Model material remaining in installed model material cassette in use
        /// </summary>
        public double ActiveModelMaterialRemaining
        {
            get
            {
                double activeModelMaterial = 0.0; // Default
                CassetteStatus status = (CassetteStatus)(-1);

                foreach (CassetteItem cassette in this.cassettes)
                {
                    // Intended to favor the cassette being removed over the cassette that was removed
                    if (cassette.MaterialType == MaterialTypes.Model && cassette.Status.MoreActive(status))
                    {
                        // A cassette with null RemainingMaterial is passed over without changing
                        // the tracked status, so later cassettes are still compared against the
                        // previous choice. With no model cassette holding a value, the result is
                        // 0.
                        if (cassette.RemainingMaterial != null)
                        {
                            activeModelMaterial = (double)cassette.RemainingMaterial;
                            status = cassette.Status;
                        }
                    }
                }

                return activeModelMaterial;
            }
        }

        /// <summary>
        /// Support material remaining in installed support material cassette in use
        /// </summary>
        public double ActiveSupportMaterialRemaining
        {
            get
            {
                double activeSupportMaterial = 0.0; // Default
                CassetteStatus status = (CassetteStatus)(-1);

                foreach (CassetteItem cassette in this.cassettes)
                {
                    // Intended to favor the cassette being removed over the cassette that was removed
                    if (cassette.MaterialType == MaterialTypes.Support && cassette.Status.MoreActive(status))
                    {
                        if (cassette.RemainingMaterial != null)
                        {
                            activeSupportMaterial = (double)cassette.RemainingMaterial;
                            status = cassette.Status;
                        }
                    }
                }

                return activeSupportMaterial;
            }
        }

        /// <summary>
        /// SEREBII-1629 (WXP 4.1 - AKA ssWebSvr1.3.1): Number of printer cassettes installed with model material remaining.
        /// If this count changes to 2 or more for single-S printers, result is false.  For dual-S printers, result is
        /// true either way.  Wireless 1.3.6 and WSF 4.1.0.23.
        /// </summary>
        public int NumCassettesWithModelMaterial
        {
            get
            {
                int numCassettesWithModelMaterial = 0; // Default

                foreach (CassetteItem cassette in this.cassettes)
                {
                    // Counts only model cassettes with a value above 0, so remaining values of 50,
                    // 0 and null give a count of 1.
                    if (cassette.MaterialType == MaterialTypes.Model 
                        && cassette.RemainingMaterial != null
                        && cassette.RemainingMaterial > 0) // Monitor when cassettes change from 0 to not 0
                    {
                        numCassettesWithModelMaterial++;
                    }
                }

                return numCassettesWithModelMaterial;
            }
        }

        /// <summary>
        /// SEREBII-1629 (WXP 4.1 - AKA ssWebSvr1.3.1):
        /// Return number of coinstalled support material cassettes found to have remaining support materal
        /// If cassettes are changed/replaced by counting this result can change from 1 to 0.
        /// </summary>
        public int NumCassettesWithSupportMaterial
        {
            get
            {
                int numCassettesWithSupportMaterial = 0;  // Default

                foreach (CassetteItem cassette in this.cassettes)
                {
                    // Same counting rule for Support cassettes: zero or null remaining is not
                    // counted.
                    if (cassette.MaterialType == MaterialTypes.Support
                        && cassette.RemainingMaterial != null
                        && cassette.RemainingMaterial > 0) // Monitor when cassettes change from 0 to not 0
                    {
                        numCassettesWithSupportMaterial++;
                    }
                }

                return numCassettesWithSupportMaterial;
            }
        }

        /// <summary>
        /// SEREBII-1629 (WXP 4.1 - AKA ssWebSvr1.3.1): Indicates whether all cassettes found with remaining material are the same material.
        /// False, if material mismatch.  True, if all Names match or remaining material is zero.  Not null if this is a single S printer 
        /// and 1 or more cassettes found.  Monitor for changes in the result.  Use if dual-S printer and not null.  
        /// Wireless 1.3.6 and WSF 4.1.0.23.
        /// </summary>
        public bool ModelCassettesMaterialMatch
        {
            get
            {
                bool cassettesMaterialMatch = false; // Default
                string lastModelName = "";

                foreach (CassetteItem cassette in cassettes)
                {
                    // This test runs before lastModelName is updated from the same cassette. If
                    // the two blocks swapped places, every named cassette would match itself, and
                    // one cassette alone would give true.
                    if (cassette.MaterialType == MaterialTypes.Model 
                        && cassette.RemainingMaterial != null
                        && cassette.RemainingMaterial > 0
                        && !string.IsNullOrEmpty(lastModelName)
                        && cassette.Name == lastModelName)
                    {
                        // The result turns true at the first qualifying model cassette whose Name
                        // equals the last qualifying named cassette before it, and nothing turns
                        // it back to false. Names A, B, B give true even though A differs. Names
                        // A, B, A give false. A single cassette, or none with material above 0,
                        // gives false.
                        cassettesMaterialMatch = true; // "Butterfly Effect" - don't set local member to false if mismatch;
                    }

                    // Monitor changes from not yet assigned to not yet assigned or not set previously
                    if (cassette.MaterialType == MaterialTypes.Model
                        && cassette.RemainingMaterial != null
                        && cassette.RemainingMaterial > 0
                        && !string.IsNullOrEmpty(cassette.Name))
                    {
                        // Only model cassettes with a non-null RemainingMaterial above 0 and a
                        // non-empty Name move the comparison point. Empty or nameless cassettes
                        // are skipped and do not break a run of matching names.
                        lastModelName = cassette.Name;
                    }
                }

                return cassettesMaterialMatch;
            }
        }

        /// <summary>
        /// SEREBII-1629 (WXP 4.1 - AKA ssWebSvr1.3.1): Indicates whether all cassettes found with remaining material are the same material.
        /// False, if material mismatch.  True, if all Names match or remaining material is zero.  Not null if this is a single S printer 
        /// and 1 or more cassettes found.  Monitor for changes in the result.  Use if dual-S printer and not null.  
        /// Wireless 1.3.6 and WSF 4.1.0.23.
        /// </summary>
        public bool SupportCassettesMaterialMatch
        {
            get
            {
                bool cassettesMaterialMatch = false; // Default - Note: needed for ModelMaterialCautionBlock include only in dual case
                string lastSupportName = "";

                foreach (CassetteItem cassette in this.cassettes)
                {
                    if (cassette.MaterialType == MaterialTypes.Support 
                        && cassette.RemainingMaterial != null
                        && cassette.RemainingMaterial > 0
                        && !string.IsNullOrEmpty(lastSupportName)
                        && cassette.Name == lastSupportName)
                    {
                        // Same rule as ModelCassettesMaterialMatch, applied to Support cassettes.
                        // It becomes true at the first cassette matching the previous qualifying
                        // Name and is never reset. Names A, B, A give false.
                        cassettesMaterialMatch = true; // "Butterfly Effect" - don't set local member to false if mismatch;
                    }

                    // Monitor changes from not yet assigned to not yet assigned or not set previously
                    if (cassette.MaterialType == MaterialTypes.Support
                        && cassette.RemainingMaterial != null
                        && cassette.RemainingMaterial > 0
                        && !string.IsNullOrEmpty(cassette.Name))
                    {
                        lastSupportName = cassette.Name;
                    }
                }

                return cassettesMaterialMatch;
            }
        }

        /// <summary>
        /// SEREBII-1629 (WXP 4.1 - AKA ssWebSvr1.3.1): Indicates whether all cassettes of the same format type with remaining material are 
        /// the same material and lot.  False, if material and/or lot mismatch.  True, if all Names and Lots match or remaining material is 
        /// zero.  Not null if this is a single S printer and 1 or more cassettes found.  Not null key to show either message below Cassettes 
        /// in the Print Warning dialog - used there to show which is needed OR which are Ok/To Do for items at the bottom of the warning.  
        /// Wireless 1.3.6 and WSF 4.1.0.23.
        /// </summary>
        public bool ModelCassettesMaterialAndLotMatch
        {
            get
            {
                bool cassettesMaterialAndLotMatch = false; // Default
                string lastModelName = "";
                string lastModelLotNum = "";
            
                foreach (CassetteItem cassette in this.cassettes)
                {
                    // Name and lot are tracked separately, each taken from the last qualifying
                    // cassette whose value is non-empty. With name A lot 1, then name A with an
                    // empty lot, then name A lot 1, the result is true at the third cassette,
                    // because the empty lot did not replace the stored lot.
                    if (cassette.MaterialType == MaterialTypes.Model 
                        && cassette.RemainingMaterial != null
                        && cassette.RemainingMaterial > 0
                        && !string.IsNullOrEmpty(lastModelName)
                        && cassette.Name == lastModelName
                        && !string.IsNullOrEmpty(lastModelLotNum)
                        && cassette.ManufacLot == lastModelLotNum)
                    {
                        // Once true it stays true. With lots 1 and 2 under one name, a third
                        // cassette repeating lot 2 makes the result true.
                        cassettesMaterialAndLotMatch = true; // "Butterfly Effect" - don't set local member to false if mismatch
                    }

                    // Monitor changes from not yet assigned to not yet assigned or not set previously
                    if (cassette.MaterialType == MaterialTypes.Model
                        && cassette.RemainingMaterial != null
                        && cassette.RemainingMaterial > 0
                        && !string.IsNullOrEmpty(cassette.Name))
                    {
                        lastModelName = cassette.Name;
                    }

                    // Monitor changes from not yet assigned to not yet assigned or not set previously
                    if (cassette.MaterialType == MaterialTypes.Model
                        && cassette.RemainingMaterial != null
                        && cassette.RemainingMaterial > 0
                        && !string.IsNullOrEmpty(cassette.ManufacLot))
                    {
                        lastModelLotNum = cassette.ManufacLot;
                    }
                }

                return cassettesMaterialAndLotMatch;
            }
        }

        /// <summary>
        /// SEREBII-1629 (WXP 4.1 - AKA ssWebSvr1.3.1): Indicates whether all cassettes of the same format type with remaining material are 
        /// the same material and lot.  False, if material and/or lot mismatch.  True, if all Names and Lots match or remaining material is 
        /// zero.  Not null if this is a single S printer and 1 or more cassettes found.  Not null key to show either message below Cassettes 
        /// in the Print Warning dialog - used there to show which is needed OR which are Ok/To Do for items at the bottom of the warning.  
        /// Wireless 1.3.6 and WSF 4.1.0.23.
        /// </summary>
        public bool SupportCassettesMaterialAndLotMatch
        {
            get
            {
                bool cassettesMaterialAndLotMatch = false; // Default
                string lastSupportName = "";
                string lastSupportLotNum = "";

                foreach (CassetteItem cassette in this.cassettes)
                {
                    // Same rules as ModelCassettesMaterialAndLotMatch for Support cassettes. The
                    // match test must run before the stored name and lot are updated from the same
                    // cassette.
                    if (cassette.MaterialType == MaterialTypes.Support 
                        && cassette.RemainingMaterial != null
                        && cassette.RemainingMaterial > 0
                        && !string.IsNullOrEmpty(lastSupportName)
                        && cassette.Name == lastSupportName
                        && !string.IsNullOrEmpty(lastSupportLotNum)
                        && cassette.ManufacLot == lastSupportLotNum)
                    {
                        cassettesMaterialAndLotMatch = true; // "Butterfly Effect" - don't set local member to false if mismatch
                    }

                    // Monitor changes from not yet assigned to not yet assigned or not set previously
                    if (cassette.MaterialType == MaterialTypes.Support
                        && cassette.RemainingMaterial != null
                        && cassette.RemainingMaterial > 0
                        && !string.IsNullOrEmpty(cassette.Name))
                    {
                        lastSupportName = cassette.Name;
                    }

                    // Monitor changes from not yet assigned to not yet assigned or not set previously
                    if (cassette.MaterialType == MaterialTypes.Support
                        && cassette.RemainingMaterial != null
                        && cassette.RemainingMaterial > 0
                        && !string.IsNullOrEmpty(cassette.ManufacLot))
                    {
                        lastSupportLotNum = cassette.ManufacLot;
                    }
                }

                return cassettesMaterialAndLotMatch;
            }
        }

        /// <summary>
        /// Indicates whether CustomWarning is turned on for Check Model Tip
        /// </summary>
        public bool ChangeModelTipWarning
        {
            get
            {
                return changeModelTipWarning;
            }
            set
            {
                if (value != this.changeModelTipWarning)
                {
                    this.changeModelTipWarning = value;
                    this.OnPropertyChanged(ChangeModelTipWarningPropertyName);
                }
            }
        }

        /// <summary>
        /// Indicates whether CustomWarning is turned on for Check Support Tip
        /// </summary>
        public bool ChangeSupportTipWarning
        {
            get
            {
                return changeSupportTipWarning;
            }
            set
            {
                if (value != this.changeSupportTipWarning)
                {
                    this.changeSupportTipWarning = value;
                    this.OnPropertyChanged(ChangeSupportTipWarningPropertyName);
                }
            }
        }

        /// <summary>
        /// Indicates whether CustomWarning is turned on for Check Model Material
        /// </summary>
        public bool ChangeModelMaterialWarning
        {
            get
            {
                return changeModelMaterialWarning;
            }
            set
            {
                if (value != this.changeModelMaterialWarning)
                {
                    this.changeModelMaterialWarning = value;
                    this.OnPropertyChanged(ChangeModelMaterialWarningPropertyName);
                }
            }
        }

        /// <summary>
        /// Indicates whether CustomWarning is turned on for Check Support Material
        /// </summary>
        public bool ChangeSupportMaterialWarning
        {
            get
            {
                return changeSupportMaterialWarning;
            }
            set
            {
                if (value != this.changeSupportMaterialWarning)
                {
                    this.changeSupportMaterialWarning = value;
                    this.OnPropertyChanged(ChangeSupportMaterialWarningPropertyName);
                }
            }
        }

        #endregion

        /// <summary>
        /// The event starts with an empty handler, so its invocation list always has an entry and
        /// raising it needs no subscribers.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        private void OnPropertyChanged(string prop)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(prop));
            }
        }


        /// <summary>
        /// Called during construction only.
        /// </summary>
        /// <param name="psi"></param>
        public void CopyFromWithoutPrinter(PrinterStatusItem psi)
        {
            // Fields are written directly, so no PropertyChanged is raised and the setter
            // tolerances do not apply; every value is copied exactly. Printer and this item's
            // PropertyChanged subscribers are left as they are.
            this.iAmConfirmingRemove = psi.iAmConfirmingRemove;
            this.image = psi.image;
            this.imageNoStatus = psi.imageNoStatus;
            this.imageSmall = psi.imageSmall;
            this.jobImage = psi.jobImage;
            this.JobImageHash = psi.JobImageHash;
            this.jobName = psi.jobName;
            this.modelMaterialCapacity = psi.modelMaterialCapacity;
            this.modelMaterialRemaining = psi.modelMaterialRemaining;
            this.modelMaterialRemainingPart = psi.modelMaterialRemainingPart;
            this.oomWarningImage = psi.oomWarningImage;
            this.pctComplete = psi.pctComplete;
            this.status = psi.status;
            this.statusExplanation = psi.statusExplanation;
            this.explanationType = psi.explanationType;
            this.supportMaterialCapacity = psi.supportMaterialCapacity;
            this.supportMaterialRemaining = psi.supportMaterialRemaining;
            this.supportMaterialRemainingPart = psi.supportMaterialRemainingPart;
            this.timeRemaining = psi.timeRemaining;
            this.unitSystem = psi.unitSystem;
            this.willRunOut = psi.willRunOut;

            this.materialBayConfig = psi.materialBayConfig;
            this.printerSystemTime = psi.printerSystemTime;
            this.modelTipOdometerCubicInches = psi.modelTipOdometerCubicInches;
            this.supportTipOdometerCubicInches = psi.supportTipOdometerCubicInches;
            this.buildTimeOdometerMinutes = psi.buildTimeOdometerMinutes;
            this.tipOdometerMinutes = psi.tipOdometerMinutes;
            this.modelTip = psi.modelTip;
            this.supportTip = psi.supportTip;
            this.modelMaterialType = psi.modelMaterialType;
            this.supportMaterialType = psi.supportMaterialType;
            this.envelopeTemp = psi.envelopeTemp;
            this.envelopeSetpoint = psi.envelopeSetpoint;
            this.modelHeadTemp = psi.modelHeadTemp;
            this.modelHeadSetpoint = psi.modelHeadSetpoint;
            this.supportHeadTemp = psi.supportHeadTemp;
            this.supportHeadSetpoint = psi.supportHeadSetpoint;

            this.errorOrPauseTime = psi.errorOrPauseTime;
            this.offlineDateTime = psi.offlineDateTime;
            this.statusDateTime = psi.statusDateTime;
            
            this.currentControllerVersion = psi.currentControllerVersion;
            
            // CurrentJob, cassettes and queue items are deep-copied, so later edits to psi do not
            // reach this item. Image Uris and the job bitmap are shared references.
            this.currentJob = psi.currentJob != null ? psi.currentJob.DeepCopy() : null;

            this.changeModelTipWarning       = psi.changeModelTipWarning;
            this.changeSupportTipWarning     = psi.changeSupportTipWarning;
            this.changeModelMaterialWarning  = psi.changeModelMaterialWarning;
            this.changeSupportMaterialWarning = psi.changeSupportMaterialWarning;


            // Printer status list cassette info
            this.cassettes = new ObservableCollection<CassetteItem>();
            // The cassette and queue collections become new instances, and no Cassettes or Queue
            // change is raised. Anything still holding the old collections keeps seeing the old
            // contents.
            foreach (CassetteItem cassette in psi.cassettes)
            {
                this.cassettes.Add(cassette.DeepCopy());
            }

            // Printer status list queue info
            this.queue = new ObservableCollection<JobItem>();
            foreach (JobItem job in psi.queue)
            {
                this.queue.Add(job.DeepCopy());
            }
        }

        /// <summary>
        /// Called in WSF status queue to best-guess exclude Bt update if too similar to ssWebSvr
        /// update, or to notify UI of Data Model changes.  Decides whether to replace Data Model ORIG contents
        /// or not, and whether UI notification is necessary to update UI controls.
        ///
        /// Called by ClientPpDataModel to determine whether to replace Data Model printerStatus (when called
        /// on Data Model itself vs. ORIG printerStatus object prior to Client Access updates).
        ///
        /// Called by PrinterStatusItem.Equals and wifi ssWebSvr to determine whether a DataModel is significantly different 
        /// from a BlueTooth update, in which case BT refresh is unnecessary.   
        /// </summary>
        /// <param name="psi"></param>
        /// <returns></returns>
        public bool EqualsDataModelSubset(PrinterStatusItem psi)
        {
            if (object.ReferenceEquals(psi, null)) return false;

            // Narrower than Equals. Time remaining, explanation type, bay config, printer time,
            // odometers and setpoints are left out. Temperatures pass within TemperatureTolerance
            // and volumes within MaterialVolumeTolerance. The queue is compared by position, and
            // cassettes and CurrentJob are not compared.
            return
                this.status == psi.status &&
                this.jobName == psi.jobName &&
                this.modelMaterialType == psi.modelMaterialType &&
                this.supportMaterialType == psi.supportMaterialType &&
                this.pctComplete == psi.pctComplete &&
                this.statusExplanation == psi.statusExplanation &&

                this.modelTip == psi.modelTip &&
                this.supportTip == psi.supportTip &&
                this.EqualsQueue(psi) &&
                
                this.MatVolCloseToEqual(modelMaterialCapacity, psi.modelMaterialCapacity) &&
                this.MatVolCloseToEqual(supportMaterialCapacity, psi.supportMaterialCapacity) &&
                this.MatVolCloseToEqual(modelMaterialRemaining, psi.modelMaterialRemaining) &&
                this.MatVolCloseToEqual(supportMaterialRemaining, psi.supportMaterialRemaining) &&
                this.MatVolCloseToEqual(modelMaterialRemainingPart, psi.modelMaterialRemainingPart) &&
                this.MatVolCloseToEqual(supportMaterialRemainingPart, psi.supportMaterialRemainingPart) &&
                this.TempCloseToEqual(envelopeTemp, psi.envelopeTemp) &&
                this.TempCloseToEqual(modelHeadTemp, psi.modelHeadTemp) &&
                this.TempCloseToEqual(supportHeadTemp, psi.supportHeadTemp);
        }

        private bool EqualsQueue(PrinterStatusItem psi)
        {
            if (object.ReferenceEquals(psi, null)) return false;

            // A count difference decides before any element is read, which also keeps the indexing
            // below within psi.queue.
            if (this.queue.Count != psi.queue.Count)
            {
                return false;
            }

            if (this.queue.Count == 0)
            {
                return true;
            }

            // Jobs are paired by index and compared on Name and SubmitDateTime only. The same jobs
            // in another order are unequal, while other JobItem fields may differ without effect.
            for (int i = 0; i < this.queue.Count; i++)
            {
                // Figure that one these is sufficient
                if (this.queue[i].Name != psi.queue[i].Name ||
                    this.queue[i].SubmitDateTime != psi.queue[i].SubmitDateTime)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Used to watch large changes in printer state.
        /// </summary>
        /// <param name="psi"></param>
        /// <returns></returns>
        public bool EqualsDataModelStateSubset(PrinterStatusItem psi)
        {
            if (object.ReferenceEquals(psi, null)) return false;

            // Only status, job name, both material types and both tips count. Progress, volumes,
            // temperatures and the queue never make this unequal.
            return
                this.status == psi.status &&
                this.jobName == psi.jobName &&
                this.modelMaterialType == psi.modelMaterialType &&
                this.supportMaterialType == psi.supportMaterialType &&
                this.modelTip == psi.modelTip &&
                this.supportTip == psi.supportTip;
        }

        /// <summary>
        /// new bitmap gets created every operation - wastes memory & causes UI glitching
        /// </summary>
        /// <param name="newValue"></param>
        /// <param name="newHash"></param>
        public void SetJobImage(BitmapSource newValue, int newHash)
        {
            // The hash alone decides. A different bitmap with the same hash is ignored, and a null
            // bitmap with a new hash clears the image. JobImage is set before JobImageHash, so
            // handlers of the JobImage change still read the previous hash.
            if (newHash != this.JobImageHash)
            {
                this.JobImage = newValue;
                this.JobImageHash = newHash;
            }
        }

        /// <summary>
        /// Called by Desktop WSF, ssWebSvr and SysSLib, to set PrinterStatusItem.Status property for ssWebSvr for mobile device UI 
        /// </summary>
        /// <param name="status"></param>
        public void SetStatus(string status)
        {
            // Printer must be set, because its Name goes into the text passed on. Both
            // constructors set Printer, and DeepCopy keeps it when present.
            this.Status = status.ToPrinterState(
                string.Format("from PrinterStatusItem.SetStatus for Printer=[{0}]", this.Printer.Name));
        }

        /// <summary>
        /// Called by ssWebSvr only
        /// </summary>
        /// <param name="setDisconnected">True, if Status is also set to Disconnected</param>
        public void ClearAndDefaultDisconnected(bool setDisconnected)
        {
            // Values are reset through the setters, so each one that changes raises its
            // notifications. Printer, UnitSystem and JobImageHash are not touched.
            if (setDisconnected)
            {
                this.Status = PrinterStates.NotAvailable;
                // ImageSmall is cleared only when setDisconnected is true; otherwise it is kept
                // along with the status.
                this.ImageSmall = null;  // SPC-1708:  In Trunk, ssWebSvr uses the disconnected link for most printers.
            }
            // StatusDateTime is not nullable, so DateTime.MinValue is its cleared value.
            this.StatusDateTime = DateTime.MinValue;
            this.IAmConfirmingRemove = false;
            this.Image = null;
            this.ImageNoStatus = null;
            this.JobImage = null;
            this.JobName = "";
            // Capacities go to 100 rather than 0, so the percentages compute as 0 of 100 and read
            // 0 without taking the zero-capacity branch.
            this.ModelMaterialCapacity = 100d;
            this.SupportMaterialCapacity = 100d;
            // Because of the setter tolerance, a remaining value within 0.01 of zero, such as
            // 0.004, is kept rather than set to 0.
            this.ModelMaterialRemaining = 0d;
            this.SupportMaterialRemaining = 0d;
            this.ModelMaterialRemainingPart = 0d;
            this.SupportMaterialRemainingPart = 0d;
            this.ModelMaterialType = "";
            this.SupportMaterialType = "";
            this.OOMWarningImage = null;
            this.PctComplete = 0;
            this.StatusExplanation = "";
            this.ExplanationType = "";
            this.TimeRemaining = new TimeSpan();
            this.WillRunOut = false;
            this.CurrentControllerVersion = "";
            this.PrinterSystemTime = null;
            this.ModelTipOdometerCubicInches = null;
            this.SupportTipOdometerCubicInches = null;
            this.BuildTimeOdometerMinutes = null;
            this.TipOdometerMinutes = null;
            this.ModelTip = "";
            this.SupportTip = "";
            this.EnvelopeTemp = 0d;
            this.EnvelopeSetpoint = 0d;
            this.ModelHeadTemp = 0d;
            this.ModelHeadSetpoint = 0d;
            this.SupportHeadTemp = 0d;
            this.SupportHeadSetpoint = 0d;
            // Clear on an ObservableCollection raises a single Reset change for bound lists.
            this.Cassettes.Clear();
            this.Queue.Clear();
            this.CurrentJob = null;
            this.ErrorOrPauseTime = null;
            this.OfflineDateTime = null;
            this.ChangeModelTipWarning = false;
            this.ChangeSupportTipWarning = false;
            this.ChangeModelMaterialWarning = false;
            this.ChangeSupportMaterialWarning = false;
        }

        /// <summary>
        /// Called by ssWebSvr to copy an existing PrinterStatusItem for temporarily changing
        /// mobilePrinterStatus actionability - mostly for Startup Wizard.
        /// !!!Important - if you add Classes for Values of Properties defined herein, make sure they have 
        /// a DeepCopy method, and that the separate Properties get copied here!!!
        /// </summary>
        /// <returns></returns>
        public PrinterStatusItem DeepCopy()
        {
            // Shallow copy all Properties.  Types should be all structs or immutable.  Reference
            // types are DeepCopied and handled separately below.
            PrinterStatusItem tempPsi = (PrinterStatusItem)this.MemberwiseClone(); 
            tempPsi.PropertyChanged = delegate { };

            // Copy Printer explicitly under assumption it is mutable
            if (this.Printer != null)
            {
                // When Printer is null, the copy keeps the null it got from MemberwiseClone.
                tempPsi.Printer = this.Printer.DeepCopyWithoutGender();
            }

            // Deep-copy Cassettes and install in tempPsi 
            tempPsi.cassettes = new ObservableCollection<CassetteItem>();
            for (int i = 0; i < this.Cassettes.Count; i++)
            {
                tempPsi.cassettes.Add(this.Cassettes[i].DeepCopy());
            }

            // Deep-copy Queue and install in tempPsi 
            tempPsi.queue = new ObservableCollection<JobItem>();
            for (int i = 0; i < this.Queue.Count; i++)
            {
                tempPsi.queue.Add(this.Queue[i].DeepCopy());
            }

            // Deep-copy CurrentJob and install in tempPsi
            if (this.CurrentJob != null)
            {
                tempPsi.CurrentJob = this.CurrentJob.DeepCopy();
            }

            return tempPsi;
        }

        /// <summary>
        /// Called by ssWebSvr.SsWebCb for debugging
        /// </summary>
        /// <param name="psi1"></param>
        /// <param name="psi2"></param>
        /// <returns></returns>
        public static string ReportDiffs(PrinterStatusItem psi1, PrinterStatusItem psi2)
        {
            // Both arguments must be non-null, since their fields are read without a check.
            // Volumes and temperatures are compared exactly here, so this can list a difference
            // that Equals ignores, such as remaining 10.000 against 10.005.
            StringBuilder sb = new StringBuilder();

            // All except printer because that gets wiped out anyway
            if (psi1.statusDateTime != psi2.statusDateTime)
            {
                sb.AppendFormat("StatusDateTime - [{0}]/[{1}], ", psi1.statusDateTime, psi2.statusDateTime);
            }

            if (psi1.iAmConfirmingRemove != psi2.iAmConfirmingRemove)
            {
                sb.AppendFormat("IAmConfirmingRemove - {0}/{1}, ", psi1.iAmConfirmingRemove, psi2.iAmConfirmingRemove);
            }

            if (psi1.image != psi2.image)
            {
                sb.AppendFormat("Image - {0}/{1}, ", psi1.image, psi2.image);
            }

            if (psi1.imageNoStatus != psi2.imageNoStatus)
            {
                sb.AppendFormat("ImageNoStatus - {0}/{1}, ", psi1.imageNoStatus, psi2.imageNoStatus);
            }

            if (psi1.imageSmall != psi2.imageSmall)
            {
                sb.AppendFormat("ImageSmall - {0}/{1}, ", psi1.imageSmall, psi2.imageSmall);
            }

            if (psi1.JobImageHash != psi2.JobImageHash)
            {
                sb.AppendFormat("JobImageHash - {0}/{1}, ", psi1.JobImageHash, psi2.JobImageHash);
            }

            if (ServiceLayerExtensions.StringsDiff(psi1.jobName, psi2.jobName))
            {
                sb.AppendFormat("JobName - {0}/{1}, ", psi1.jobName, psi2.jobName);
            }

            if (psi1.modelMaterialCapacity != psi2.modelMaterialCapacity)
            {
                sb.AppendFormat("ModelMaterialCapacity - {0}/{1}, ", psi1.modelMaterialCapacity, psi2.modelMaterialCapacity);
            }

            if (psi1.modelMaterialRemaining != psi2.modelMaterialRemaining)
            {
                sb.AppendFormat("ModelMaterialRemaining - {0}/{1}, ", psi1.modelMaterialRemaining, psi2.modelMaterialRemaining);
            }

            if (psi1.modelMaterialRemainingPart != psi2.modelMaterialRemainingPart)
            {
                sb.AppendFormat("ModelMaterialRemainingPart - {0}/{1}, ", psi1.modelMaterialRemainingPart, psi2.modelMaterialRemainingPart);
            }

            if (ServiceLayerExtensions.StringsDiff(psi1.modelMaterialType, psi2.modelMaterialType))
            {
                sb.AppendFormat("ModelMaterialType - {0}/{1}, ", psi1.modelMaterialType, psi2.modelMaterialType);
            }

            if (psi1.oomWarningImage != psi2.oomWarningImage)
            {
                sb.AppendFormat("OOMWarningImage - {0}/{1}, ", psi1.oomWarningImage, psi2.oomWarningImage);
            }

            if (psi1.pctComplete != psi2.pctComplete)
            {
                sb.AppendFormat("PctComplete - {0}/{1}, ", psi1.pctComplete, psi2.pctComplete);
            }
            
            // Watch Printer differences separately
            // This is a little redundant with PrinterItem.ReportDiffs
            if (psi1.Printer == null && psi2.Printer != null)
            {
                sb.AppendFormat("Printer: null/[Printer ({0})], ", psi2.Printer.Name); 
            }
            else if (psi1.Printer != null && psi2.Printer == null)
            {
                sb.AppendFormat("Printer: [Printer ({0})]/null, ", psi1.Printer.Name);
            }
            else if (psi1.Printer != null && psi2.Printer != null)
            {
                // The printer differences are appended as returned, with no separator added here;
                // a null result adds nothing.
                string unpackedPrinterDiffs = (PrinterItem.ReportDiffs(psi1.Printer, psi2.Printer));
                if (unpackedPrinterDiffs != null) sb.Append(unpackedPrinterDiffs);
            }

            if (psi1.status != psi2.status)
            {
                sb.AppendFormat("Status - {0}/{1}, ", psi1.status, psi2.status);
            }

            if (ServiceLayerExtensions.StringsDiff(psi1.statusExplanation, psi2.statusExplanation))
            {
                sb.AppendFormat("StatusExplanation - {0}/{1}, ", psi1.statusExplanation, psi2.statusExplanation);
            }

            if (ServiceLayerExtensions.StringsDiff(psi1.explanationType, psi2.explanationType))
            {
                sb.AppendFormat("ExplanationType - {0}/{1}, ", psi1.explanationType, psi2.explanationType);
            }

            if (psi1.supportMaterialCapacity != psi2.supportMaterialCapacity)
            {
                sb.AppendFormat("SupportMaterialCapacity - {0}/{1}, ", psi1.supportMaterialCapacity, psi2.supportMaterialCapacity);
            }

            if (psi1.supportMaterialRemaining != psi2.supportMaterialRemaining)
            {
                sb.AppendFormat("SupportMaterialRemaining - {0}/{1}, ", psi1.supportMaterialRemaining, psi2.supportMaterialRemaining);
            }

            if (ServiceLayerExtensions.StringsDiff(psi1.supportMaterialType, psi2.supportMaterialType))
            {
                sb.AppendFormat("SupportMaterialType - {0}/{1}, ", psi1.supportMaterialType, psi2.supportMaterialType);
            }

            if (psi1.supportMaterialRemainingPart != psi2.supportMaterialRemainingPart)
            {
                sb.AppendFormat("SupportMaterialRemainingPart - {0}/{1}, ", psi1.supportMaterialRemainingPart, psi2.supportMaterialRemainingPart);
            }

            if (psi1.timeRemaining != psi2.timeRemaining)
            {
                sb.AppendFormat("TimeRemaining - {0}/{1}, ", psi1.timeRemaining, psi2.timeRemaining);
            }

            if (psi1.unitSystem != psi2.unitSystem)
            {
                sb.AppendFormat("UnitSystem - {0}/{1}, ", psi1.unitSystem, psi2.unitSystem);
            }

            if (psi1.willRunOut != psi2.willRunOut)
            {
                sb.AppendFormat("WillRunOut - {0}/{1}, ", psi1.willRunOut, psi2.willRunOut);
            }

            if (ServiceLayerExtensions.StringsDiff(psi1.currentControllerVersion, psi2.currentControllerVersion))
            {
                sb.AppendFormat("CurrentControllerVersion - {0}/{1}, ", psi1.currentControllerVersion, psi2.currentControllerVersion);
            }

            if (psi1.materialBayConfig != psi2.materialBayConfig)
            {
                sb.AppendFormat("MaterialBayConfig - {0}/{1}, ", psi1.materialBayConfig, psi2.materialBayConfig);
            }

            // Writes the line for any change between null and a time or between two different
            // times, matching the PrinterSystemTime setter.
            if ((psi1.printerSystemTime != psi2.printerSystemTime) 
                && ((psi1.printerSystemTime == null && psi2.printerSystemTime != null)
                || (psi1.printerSystemTime != null && psi1.printerSystemTime != psi2.printerSystemTime)))
            {
                sb.AppendFormat("PrinterSystemTime - [{0}]/[{1}], ", psi1.printerSystemTime, psi2.printerSystemTime);
            }

            if (psi1.modelTipOdometerCubicInches != psi2.modelTipOdometerCubicInches)
            {
                sb.AppendFormat("ModelTipOdometerCubicInches - {0}/{1}, ", psi1.modelTipOdometerCubicInches, psi2.modelTipOdometerCubicInches);
            }

            if (psi1.supportTipOdometerCubicInches != psi2.supportTipOdometerCubicInches)
            {
                sb.AppendFormat("SupportTipOdometerCubicInches - {0}/{1}, ", psi1.supportTipOdometerCubicInches, psi2.supportTipOdometerCubicInches);
            }

            if (psi1.buildTimeOdometerMinutes != psi2.buildTimeOdometerMinutes)
            {
                sb.AppendFormat("BuildTimeOdometerMinutes - {0}/{1}, ", psi1.buildTimeOdometerMinutes, psi2.buildTimeOdometerMinutes);
            }

            if (psi1.tipOdometerMinutes != psi2.tipOdometerMinutes)
            {
                sb.AppendFormat("TipOdometerMinutes - {0}/{1}, ", psi1.tipOdometerMinutes, psi2.tipOdometerMinutes);
            }

            if (ServiceLayerExtensions.StringsDiff(psi1.modelTip, psi2.modelTip))
            {
                sb.AppendFormat("ModelTip - {0}/{1}, ", psi1.modelTip, psi2.modelTip);
            }

            if (ServiceLayerExtensions.StringsDiff(psi1.supportTip, psi2.supportTip))
            {
                sb.AppendFormat("SupportTip - {0}/{1}, ", psi1.supportTip, psi2.supportTip);
            }

            if (psi1.envelopeTemp != psi2.envelopeTemp)
            {
                sb.AppendFormat("EnvelopeTemp - {0}/{1}, ", psi1.envelopeTemp, psi2.envelopeTemp);
            }

            if (psi1.envelopeSetpoint != psi2.envelopeSetpoint)
            {
                sb.AppendFormat("EnvelopeSetpoint - {0}/{1}, ", psi1.envelopeSetpoint, psi2.envelopeSetpoint);
            }

            if (psi1.modelHeadTemp != psi2.modelHeadTemp)
            {
                sb.AppendFormat("ModelHeadTemp - {0}/{1}, ", psi1.modelHeadTemp, psi2.modelHeadTemp);
            }

            if (psi1.modelHeadSetpoint != psi2.modelHeadSetpoint)
            {
                sb.AppendFormat("ModelHeadSetpoint - {0}/{1}, ", psi1.modelHeadSetpoint, psi2.modelHeadSetpoint);
            }

            if (psi1.supportHeadTemp != psi2.supportHeadTemp)
            {
                sb.AppendFormat("SupportHeadTemp - {0}/{1}, ", psi1.supportHeadTemp, psi2.supportHeadTemp);
            }

            if (psi1.supportHeadSetpoint != psi2.supportHeadSetpoint)
            {
                sb.AppendFormat("SupportHeadSetpoint - {0}/{1}, ", psi1.supportHeadSetpoint, psi2.supportHeadSetpoint);
            }

            if (psi1.cassettes.Count != psi2.cassettes.Count)
            {
                sb.AppendFormat("# Cassettes - {0}/{1}, ", psi1.cassettes.Count, psi2.cassettes.Count);
            }

            int i = 0;
            // Cassettes are paired by index. The loop leaves i at the shorter count, so the block
            // below lists each extra cassette by Name with null for the side that lacks it. A null
            // from CassetteItem.ReportDiffs means no difference.
            for (;i < psi1.cassettes.Count && i < psi2.cassettes.Count; i++)
            {
                string unpackedCassDiffs = CassetteItem.ReportDiffs(psi1.cassettes[i], psi2.cassettes[i]);
                if (unpackedCassDiffs != null)
                {
                    sb.AppendFormat("Cass {0}: [{1}], ", i, unpackedCassDiffs);
                }
            }

            // Watch for more cassettes than one of the printer has in the running, leaving the data in one
            PrinterStatusItem psiWarn = null;
            // This flag picks which side is printed as null for the extra entries.
            bool psiWarnIsPsi2 = false;
            if (i < psi1.cassettes.Count)
            {
                psiWarn = psi1;
            }
            else if (i < psi2.cassettes.Count)
            {
                psiWarnIsPsi2 = true;
                psiWarn = psi2;
            }
            if (psiWarn != null)
            {
                for (; i < psiWarn.cassettes.Count; i++)
                {
                    if (psiWarnIsPsi2)
                    {
                        sb.AppendFormat("Cass {0}: null/[{1}], ", i, psiWarn.cassettes[i].Name);
                    }
                    else
                    {
                        sb.AppendFormat("Cass {0}: [{1}]/null, ", i, psiWarn.cassettes[i].Name);
                    }
                }
            }

            if (psi1.queue.Count != psi2.queue.Count)
            {
                sb.AppendFormat("# in Queue - {0}/{1}, ", psi1.queue.Count, psi2.queue.Count);
            }

            int j = 0;
            // Queue jobs are paired by index like the cassettes. j ends at the shorter count, and
            // the extra jobs are then listed by Name.
            for (; j < psi1.queue.Count && j < psi2.queue.Count; j++)
            {
                string unpackedJobDiffs = JobItem.ReportDiffs(psi1.queue[j], psi2.queue[j]);
                if (unpackedJobDiffs != null)
                {
                    sb.AppendFormat("Queue Job {0}: {1}, ", j, unpackedJobDiffs);
                }
            }

            // Watch for more items in one of the Queues than in the other that wouldn't matter if isPrinting a job
            // because the JobItem in the printer status is supposed to overwrite the JobItem in the queue
            psiWarn = null;
            psiWarnIsPsi2 = false;
            if (j < psi1.queue.Count)
            {
                psiWarn = psi1;
            }
            else if (j < psi2.queue.Count)
            {
                psiWarnIsPsi2 = true;
                psiWarn = psi2;
            }
            if (psiWarn != null)
            {
                for (; j < psiWarn.queue.Count; j++)
                {
                    if (psiWarnIsPsi2)
                    {
                        sb.AppendFormat("Queue Job {0}: null/[{1}], ", j, psiWarn.queue[j].Name);
                    }
                    else
                    {
                        sb.AppendFormat("Queue Job {0}: [{1}]/null, ", j, psiWarn.queue[j].Name);
                    }
                }
            }

            // WARNING!!!:  Watch for TimeRemaining = 0:00!  Routinely means printer's job isn't updated.
            if (psi1.currentJob == null && psi2.currentJob != null)
            {
                sb.AppendFormat("CurrentJob: null/[{0}], ", psi2.currentJob.Name);
            }
            else if (psi1.currentJob != null && psi2.currentJob == null)
            {
                sb.AppendFormat("CurrentJob: [{0}]/null, ", psi1.currentJob.Name);
            }
            else if (psi1.currentJob != null && psi2.currentJob != null)
            {
                string unpackedJobDiffs = JobItem.ReportDiffs(psi1.currentJob, psi2.currentJob);
                if (unpackedJobDiffs != null)
                {
                    sb.AppendFormat("CurrentJob: [{0}], ", unpackedJobDiffs);
                }
            }

            if ((psi1.errorOrPauseTime != psi2.errorOrPauseTime) 
                && ((psi1.errorOrPauseTime == null && psi2.errorOrPauseTime != null)
                || (psi1.errorOrPauseTime != null && psi1.errorOrPauseTime != psi2.errorOrPauseTime)))
            {
                sb.AppendFormat("ErrorOrPauseTime - [{0}]/[{1}], ", psi1.errorOrPauseTime, psi2.errorOrPauseTime);
            }

            if ((psi1.offlineDateTime != psi2.offlineDateTime)
                && ((psi1.offlineDateTime == null && psi2.offlineDateTime != null)
                || (psi1.offlineDateTime != null && psi1.offlineDateTime != psi2.offlineDateTime)))
            {
                sb.AppendFormat("OfflineDateTime - [{0}]/[{1}], ", psi1.offlineDateTime, psi2.offlineDateTime);
            }

            if (psi1.changeModelTipWarning != psi2.changeModelTipWarning)
            {
                sb.AppendFormat("ChangeModelTipWarning - {0}/{1}, ", psi1.changeModelTipWarning, psi2.changeModelTipWarning);
            }

            if (psi1.changeSupportTipWarning != psi2.changeSupportTipWarning)
            {
                sb.AppendFormat("ChangeSupportTipWarning - {0}/{1}, ", psi1.changeSupportTipWarning, psi2.changeSupportTipWarning);
            }

            if (psi1.changeModelMaterialWarning != psi2.changeModelMaterialWarning)
            {
                sb.AppendFormat("ChangeModelMaterialWarning - {0}/{1}, ", psi1.changeModelMaterialWarning, psi2.changeModelMaterialWarning);
            }

            if (psi1.changeSupportMaterialWarning != psi2.changeSupportMaterialWarning)
            {
                sb.AppendFormat("ChangeSupportMaterialWarning - {0}/{1}, ", psi1.changeSupportMaterialWarning, psi2.changeSupportMaterialWarning);
            }

            // Clean up diff string and pass back non-empty diffs
            if (sb.Length > 0)
            {
                // TrimEnd removes the final ", " along with any commas or spaces at the end of the
                // last value. No differences gives null rather than an empty string.
                return sb.ToString().TrimEnd(new char[] { ',', ' ' });
            }

            return null;
        }

        private bool MatVolCloseToEqual(double vol1, double vol2)
        {
            // Written as a negated greater-than, so a difference up to and including 0.01 counts
            // as equal. 5.005 and 5.0 are equal; 5.02 and 5.0 are not. A NaN on either side also
            // counts as equal, because every comparison with NaN is false.
            return !(Math.Abs(vol1 - vol2) > MaterialVolumeTolerance);
        }

        private bool TempCloseToEqual(double temp1, double temp2)
        {
            // Temperatures within 2 degrees either way are equal. 200 and 201.5 are equal, 200 and
            // 202.5 are not, and values exactly 2 apart count as equal.
            return !(Math.Abs(temp1 - temp2) > TemperatureTolerance);
        }
    }
}
