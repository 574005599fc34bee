/*
 * Holds the state of one printer cassette slot and raises PropertyChanged whenever a setter
 * receives a value different from the stored one. The constructor fixes the slot number and
 * status, and it derives whether the slot holds model or support material from the slot number and
 * the cassette count. ValidateStatus turns a material-bearing status into NotInstalled when no
 * name has been set. DeepCopy produces a detached snapshot, and ReportDiffs compares two items
 * field by field. A caller can therefore copy an item, let updates arrive through the setters, and
 * then log what changed.
 */
namespace Telnedex.ServiceTypes.PrinterStatus
{
	#region Using Directives
	using System;
	using System.Linq;
	using System.Text;
	using System.ComponentModel;
	#endregion

	/// <summary>
	/// Specific type to support Cassette data. 
	/// </summary>
	public class CassetteItem : INotifyPropertyChanged
	{
		/// <summary>
		/// Name of property, for notification.
		/// </summary>
		private const string SpoolPropertyName = "Spool";

		/// <summary>
		/// Name of property, for notification.
		/// </summary>
		private const string MaterialTypePropertyName = "MaterialType";

		/// <summary>
		/// Name of property, for notification.
		/// </summary>
		private const string StatusPropertyName = "Status";

		/// <summary>
		/// Name of property, for notification.
		/// </summary>
		private const string NamePropertyName = "Name";

		/// <summary>
		/// Name of property, for notification.
		/// </summary>
		private const string InitialMaterialPropertyName = "InitialMaterial";

		/// <summary>
		/// Name of property, for notification.
		/// </summary>
		private const string RemainingMaterialPropertyName = "RemainingMaterial";

		/// <summary>
		/// Name of property, for notification.
		/// </summary>
		private const string ManufacDatePropertyName = "ManufacDate";

		/// <summary>
		/// Name of property, for notification.
		/// </summary>
		private const string ManufacLotPropertyName = "ManufacLot";

		/// <summary>
		/// Name of property, for notification.
		/// </summary>
		private const string SerialNumberPropertyName = "SerialNumber";

		/// <summary>
		/// Name of property, for notification.
		/// </summary>
		private const string FirstUsageDatePropertyName = "FirstUsageDate";

		/// <summary>
		/// Private value.
		/// </summary>
		private int spool;

		/// <summary>
		/// Private value.
		/// </summary>
		private MaterialTypes materialType;

		/// <summary>
		/// Private value.
		/// </summary>
		private CassetteStatus status;

		/// <summary>
		/// Private value.
		/// </summary>
		private string name;

		/// <summary>
		/// Private value.
		/// </summary>
		private double? initialMaterial;

		/// <summary>
		/// Private value.
		/// </summary>
		private double? remainingMaterial;

		/// <summary>
		/// Private value.
		/// </summary>
		private DateTime? manufacDate;

		/// <summary>
		/// Private value.
		/// </summary>
		private string manufacLot;

		/// <summary>
		/// Private value.
		/// </summary>
		private string serialNumber;

		/// <summary>
		/// Private value.
		/// </summary>
		private DateTime? firstUsageDate;

		/// <summary>
		/// Assigns through the properties, so the change events fire, but at that point only the
		/// default empty handler is attached.
		/// </summary>
		public CassetteItem(int spool, CassetteStatus status, int numCassettes)
		{
			this.Spool = spool;
			this.Status = status;

			// With two cassettes, only spool 1 is model material; with four, spools 2 and up are
			// model and spool 1 is support; any other count makes every spool support. Example:
			// numCassettes 4, spool 3 gives Model; numCassettes 2, spool 2 gives Support.
			if (((numCassettes == 2) && (spool == 1)) ||
			    ((numCassettes == 4) && (spool > 1)))
			{
				this.MaterialType = MaterialTypes.Model;
			}
			else
			{
				this.MaterialType = MaterialTypes.Support;
			}
		}

		public int Spool
		{
			get { return this.spool; }
			// Protected, so after construction only this class or a derived class can move the
			// item to another slot.
			protected set
			{
				// Assigning the value already stored raises no event; every setter below follows
				// the same pattern.
				if (value != this.spool)
				{
					this.spool = value;
					this.OnPropertyChanged(SpoolPropertyName);
				}
			}
		}

		public MaterialTypes MaterialType
		{
			get { return this.materialType; }
			protected set
			{
				if (value != this.materialType)
				{
					this.materialType = value;
					this.OnPropertyChanged(MaterialTypePropertyName);
				}
			}
		}

		public CassetteStatus Status
		{
			get { return this.status; }
			set
			{
                if (value != this.status)
                {
                    this.status = value;
                    this.OnPropertyChanged(StatusPropertyName);
                }
			}
		}

		public string Name
		{
			get { return this.name; }
			set
			{
                // String != compares contents, so an equal string raises no event, but null and
                // empty still count as a change here, unlike in ReportDiffs.
                if (value != this.name)
                {
                    this.name = value;
                    this.OnPropertyChanged(NamePropertyName);
                }
			}
		}

		public double? InitialMaterial
		{
			get { return this.initialMaterial; }
			set
			{
                // Lifted nullable comparison: null against a number counts as a change, and two
                // nulls are equal.
                if (value != this.initialMaterial)
                {
                    this.initialMaterial = value;
                    this.OnPropertyChanged(InitialMaterialPropertyName);
                }
			}
		}

		public double? RemainingMaterial
		{
			get { return this.remainingMaterial; }
			set
			{
                if (value != this.remainingMaterial)
                {
                    this.remainingMaterial = value;
                    this.OnPropertyChanged(RemainingMaterialPropertyName);
                }
			}
		}
		
		public DateTime? ManufacDate
		{
			get { return this.manufacDate; }
			set
			{
                if (value != this.manufacDate)
                {
                    this.manufacDate = value;
                    this.OnPropertyChanged(ManufacDatePropertyName);
                }
			}
		}

		public string ManufacLot
		{
			get { return this.manufacLot; }
			set
			{
                if (value != this.manufacLot)
                {
                    this.manufacLot = value;
                    this.OnPropertyChanged(ManufacLotPropertyName);
                }
			}
		}

		public string SerialNumber
		{
			get { return this.serialNumber; }
			set
			{
                if (value != this.serialNumber)
                {
                    this.serialNumber = value;
                    this.OnPropertyChanged(SerialNumberPropertyName);
                }
			}
		}

		public DateTime? FirstUsageDate
		{
			get { return this.firstUsageDate; }
			set
			{
                if (value != this.firstUsageDate)
                {
                    this.firstUsageDate = value;
                    this.OnPropertyChanged(FirstUsageDatePropertyName);
                }
			}
		}

		/// <summary>
		/// Only Empty, Low and Material are checked, and a null or empty Name moves them to
		/// NotInstalled; other statuses are left alone. The result depends on Name, so call this
		/// after the name has been assigned.
		/// </summary>
		public void ValidateStatus()
		{
			if (this.status == CassetteStatus.Empty ||
			    this.status == CassetteStatus.Low ||
			    this.status == CassetteStatus.Material)
			{
				if (string.IsNullOrEmpty(this.name))
				{
					// Goes through the property rather than the field so subscribers are told
					// about the downgrade.
					this.Status = CassetteStatus.NotInstalled;
				}
			}
   		}

		/// <summary>
		/// MemberwiseClone copies every field. The copy then starts with no PropertyChanged
		/// subscribers of its own.
		/// </summary>
		public CassetteItem DeepCopy()
		{
			// MemberwiseClone also copies the event's backing delegate, so without the next line
			// the copy would notify the original's subscribers.
			var copy = (CassetteItem)(this.MemberwiseClone());
			copy.PropertyChanged = (s, e) => { };
			return copy;
		}

		/// <summary>
		/// Appends a "Field - first/second, " entry for each field that differs and returns null
		/// when none do. Strings go through StringsDiff, so null and empty compare equal. Example:
		/// items that differ only by spool 1 against 2 give "Spool - 1/2, ". Both arguments are
		/// dereferenced directly, so a null item throws.
		/// </summary>
		public static string ReportDiffs(CassetteItem ci1, CassetteItem ci2)
		{
			StringBuilder sb = new StringBuilder();

			if (ci1.spool != ci2.spool)
			{
				sb.AppendFormat("Spool - {0}/{1}, ", ci1.spool, ci2.spool);
			}

			if (ci1.materialType != ci2.materialType)
			{
				sb.AppendFormat("MaterialType - {0}/{1}, ", ci1.materialType, ci2.materialType);
			}

			if (ci1.status != ci2.status)
			{
				sb.AppendFormat("Status - {0}/{1}, ", ci1.status, ci2.status);
			}

			if (ServiceLayerExtensions.StringsDiff(ci1.name, ci2.name))
			{
				sb.AppendFormat("Name - {0}/{1}, ", ci1.name, ci2.name);
			}

			if (ci1.initialMaterial != ci2.initialMaterial)
			{
				sb.AppendFormat("InitialMaterial - {0}/{1}, ", ci1.initialMaterial, ci2.initialMaterial);
			}

			if (ci1.remainingMaterial != ci2.remainingMaterial)
			{
				sb.AppendFormat("RemainingMaterial - {0}/{1}, ", ci1.remainingMaterial, ci2.remainingMaterial);
			}

			if (ci1.manufacDate != ci2.manufacDate)
			{
				// A null date formats as an empty string, so a missing date shows as [].
				sb.AppendFormat("ManufacDate - [{0}]/[{1}], ", ci1.manufacDate, ci2.manufacDate);
			}

			if (ServiceLayerExtensions.StringsDiff(ci1.manufacLot, ci2.manufacLot))
			{
				sb.AppendFormat("ManufacLot - {0}/{1}, ", ci1.manufacLot, ci2.manufacLot);
			}

			if (ServiceLayerExtensions.StringsDiff(ci1.serialNumber, ci2.serialNumber))
			{
				sb.AppendFormat("SerialNumber - {0}/{1}, ", ci1.serialNumber, ci2.serialNumber);
			}

			if (ci1.firstUsageDate != ci2.firstUsageDate)
			{
				sb.AppendFormat("FirstUsageDate - [{0}]/[{1}], ", ci1.firstUsageDate, ci2.firstUsageDate);
			}

			// Callers test for null, not for an empty string, to learn that nothing differs.
			return (sb.Length > 0) ? sb.ToString() : null;
		}

		/// <summary>
		/// Starts with an empty handler so that raising the event has a delegate to call even
		/// before anyone subscribes.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged = (s, e) => { };

		private void OnPropertyChanged(string prop)
		{
			if (this.PropertyChanged != null)
			{
			    this.PropertyChanged(this, new PropertyChangedEventArgs(prop));
			}
		}

		/// <summary>
		/// Builds three lines: spool, status and name; then material amounts, manufacture date and
		/// lot; then serial number and first usage date. Null nullable values print as "=null",
		/// while null strings print as empty brackets. MaterialType is not included.
		/// </summary>
		public override string ToString()
		{
			var txt = new StringBuilder(string.Format("CassetteItem."
				+ "  Spool=[{0}]", this.spool));

			txt.AppendFormat(", Status=[{0}]", this.status);
			txt.AppendFormat(", Name=[{0}]", this.name);
			txt.AppendLine();

			if (this.initialMaterial.HasValue)
			{
				txt.AppendFormat("  InitialMaterial=[{0}]", this.initialMaterial.Value);
			}
			else
			{
				txt.Append("  InitialMaterial=null");
			}

			if (this.remainingMaterial.HasValue)
			{
				txt.AppendFormat(", RemainingMaterial=[{0}]", this.remainingMaterial.Value);
			}
			else
			{
				txt.Append(", RemainingMaterial=null");
			}

			if (this.manufacDate.HasValue)
			{
				txt.AppendFormat(", ManufacDate=[{0}]", this.manufacDate.Value);
			}
			else
			{
				txt.Append(", ManufacDate=null");
			}

			txt.AppendFormat(", ManufacLot=[{0}]", this.manufacLot);
			txt.AppendLine();

			txt.AppendFormat("  SerialNumber=[{0}]", this.serialNumber);

			if (this.firstUsageDate.HasValue)
			{
				txt.AppendFormat(", FirstUsageDate=[{0}]", this.firstUsageDate.Value);
			}
			else
			{
				txt.Append(", FirstUsageDate=null");
			}

			return txt.ToString();
		}
	}
}
