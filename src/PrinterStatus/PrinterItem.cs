/*
 * Holds one printer's identity and status fields for data binding, raising PropertyChanged for
 * each changed property and for the properties derived from it. UDN and SerialNumber fill each
 * other in: when one is empty, its getter builds a value from the other. UniqueID falls back to
 * model plus address when no UDN can be had. A static constructor records this host's first IPv4
 * address once, and each instance constructor compares its own address with it to set
 * IsLocalPrinter. ToPrinter converts the item to the service-layer Printer, and ReportDiffs lists
 * the raw field differences between two items.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Telnedex.ServiceTypes.PrinterStatus
{
   public class PrinterItem : INotifyPropertyChanged
   {
      #region Constants

      private const string LocationPropertyName = "Location";
      private const string IPAddressPropertyName = "IPAddress";
      private const string UDNPropertyName = "UDN";
      private const string SerialNumberPropertyName = "SerialNumber";
      private const string UniqueIDPropertyName = "UniqueID";
      private const string IsLocalPrinterPropertyName = "IsLocalPrinter";
      private const string MaterialsPropertyName = "Materials";

      #endregion

      #region Fields

      private string location;
      private IPAddress ipAddress;
      private string udn;
      private string serialNumber;
      private bool isLocalPrinter;

      #endregion

      #region Properties

      public PrinterGender Gender { get; protected set; }

      public string Name { get; protected set; }

      /// <summary>
      /// Formats as "Name (TypeLabel)", taking the label from the gender.
      /// </summary>
      public string NameAndTypeLabel
      {
         get { return string.Format("{0} ({1})", Name, Gender.TypeLabel); }
      }

      public string Location
      {
         get { return this.location; }
         set
         {
            if (value != this.location)
            {
               this.location = value;
               this.OnPropertyChanged(PrinterItem.LocationPropertyName);
            }
         }
      }

      public IPAddress IPAddress
      {
         get { return this.ipAddress; }
         set
         {
            // The static Equals handles null on either side, so clearing the address or setting
            // the first one also notifies; UniqueID is raised too because its fallback uses the
            // address.
            if (!Equals(value, this.ipAddress))
            {
               this.ipAddress = value;
               this.OnPropertyChanged(PrinterItem.IPAddressPropertyName);
               this.OnPropertyChanged(PrinterItem.UniqueIDPropertyName);
            }
         }
      }

      public string UDN
      {
         get
         {
            // Builds model plus serial only when no UDN is stored, without changing the field;
            // reading the serialNumber field rather than the property keeps the two getters from
            // calling each other.
            if (this.udn == null || this.udn.Equals(""))
            {
               if (this.serialNumber != null && !this.serialNumber.Equals(""))
                  return this.UDNFromSerialNumber();
            }

            return this.udn;
         }
         set
         {
            if (value != this.udn)
            {
               this.udn = value;
               // SerialNumber and UniqueID are raised as well because both can be derived from the
               // UDN.
               this.OnPropertyChanged(PrinterItem.UDNPropertyName);
               this.OnPropertyChanged(PrinterItem.SerialNumberPropertyName);
               this.OnPropertyChanged(PrinterItem.UniqueIDPropertyName);
            }
         }
      }

      public string SerialNumber
      {
         get
         {
            // With no stored serial, derives one from the UDN; the field itself stays empty.
            if (this.serialNumber == null || this.serialNumber.Equals(""))
            {
               if (this.udn != null && !this.udn.Equals(""))
                  return this.SerialNumberFromUDN();
            }

            return this.serialNumber;
         }
         set
         {
            if (value != this.serialNumber)
            {
               // Non-empty values are padded before they are stored, so reading back can differ
               // from what was set, e.g. "P12" is stored as "P00012".
               if (!String.IsNullOrEmpty(value))
               {
                  this.serialNumber = this.ProperlyFormatSerialNumber(value);
               }
               else
               {
                  this.serialNumber = value;
               }

               this.OnPropertyChanged(PrinterItem.SerialNumberPropertyName);
               this.OnPropertyChanged(PrinterItem.UDNPropertyName);
               this.OnPropertyChanged(PrinterItem.UniqueIDPropertyName);
            }
         }
      }

      public string UniqueID
      {
         get
         {
            string id = this.UDN;
            if (id == null || id.Equals(""))
               id = string.Format("{0}_{1}", Gender.Model, IPAddress);
            return id;
         }
      }

      public bool IsLocalPrinter
      {
         get { return isLocalPrinter; }
         protected set
         {
            if (value != isLocalPrinter)
            {
               isLocalPrinter = value;
               OnPropertyChanged(IsLocalPrinterPropertyName);
            }
         }
      }

      public string Materials
      {
         get { return materials; }
         set
         {
            if (value != materials)
            {
               materials = value;
               OnPropertyChanged(MaterialsPropertyName);
            }
         }
      }
      private string materials = "";

      /// <summary>
      /// Set once by the static constructor to this host's first IPv4 address, or left empty when
      /// there is none; instances compare against it only while being constructed.
      /// </summary>
      public static string LocalIP;
      #endregion

      #region Constructors

      public PrinterItem(PrinterTypes type, string name, string location, IPAddress ip)
      {
         // Location and IPAddress go through their setters, so PropertyChanged is already raised
         // during construction.
         this.Gender = PrinterGender.FromPrinterType(type);
         this.Name = name;
         this.Location = location;
         this.IPAddress = ip;
         // Compares the text forms, so only an exact match with the recorded IPv4 string marks the
         // printer local.
         if (ip.ToString() == LocalIP)
         {
            IsLocalPrinter = true;
         }
      }

      static PrinterItem()
      {
         LocalIP = "";
         // Resolves this host's own name through DNS; the loop keeps the first InterNetwork (IPv4)
         // entry and skips IPv6 ones.
         var host = Dns.GetHostEntry(Dns.GetHostName());
         foreach (IPAddress ip in host.AddressList)
         {
            if (ip.AddressFamily == AddressFamily.InterNetwork)
            {
               LocalIP = ip.ToString();
               break;
            }
         }
      }

      #endregion

      #region Public Methods

      /// <summary>
      /// Converts this printer to a service layer printer.
      /// </summary>
      /// <returns>The corresponding Printer</returns>
      public Printer ToPrinter()
      {
         // Uses the SerialNumber property, so a serial derived from the UDN is carried over when
         // none is stored.
         return new Printer(this.Gender, this.Name, this.Location, this.IPAddress) { SerialNumber = this.SerialNumber };
      }

      /// <summary>Makes a shallow copy of this printer item.</summary>
      /// <returns>The copied printer item</returns>
      public PrinterItem DeepCopyWithoutGender()
      {
         // MemberwiseClone shares Gender and the address object with the original. The copy starts
         // with no PropertyChanged subscribers of its own.
         var copy = (PrinterItem)this.MemberwiseClone();
         // Assigning the event field here replaces the delegate list copied from the original with
         // a fresh empty handler.
         copy.PropertyChanged = (s, e) => { };
         return copy;
      }

      /// <summary>
      /// Compares stored fields rather than derived properties, so a UDN that would be computed
      /// from a serial counts as empty, and Gender is compared by Type only. Each difference
      /// appends "Printer.Field - first/second, ", e.g. names "A" and "B" give "Printer.Name - A/B,
      /// "; null means no field differs.
      /// </summary>
      public static string ReportDiffs(PrinterItem pi1, PrinterItem pi2)
      {
         StringBuilder sb = new StringBuilder();

         if (pi1.Gender.Type != pi2.Gender.Type) sb.AppendFormat("Printer.Gender - {0}/{1}, ", pi1.Gender.Type, pi2.Gender.Type);
         if (pi1.Name.StringsDiff(pi2.Name)) sb.AppendFormat("Printer.Name - {0}/{1}, ", pi1.Name, pi2.Name);
         if (pi1.location.StringsDiff(pi2.location)) sb.AppendFormat("Printer.Location - {0}/{1}, ", pi1.location, pi2.location);
         if (!Equals(pi1.ipAddress, pi2.ipAddress)) sb.AppendFormat("Printer.IPAddress - {0}/{1}, ", pi1.ipAddress, pi2.ipAddress);
         if (pi1.udn.StringsDiff(pi2.udn)) sb.AppendFormat("Printer.UDN - {0}/{1}, ", pi1.udn, pi2.udn);
         if (pi1.serialNumber.StringsDiff(pi2.serialNumber)) sb.AppendFormat("Printer.SerialNumber - {0}/{1}, ", pi1.serialNumber, pi2.serialNumber);
         if (pi1.isLocalPrinter != pi2.isLocalPrinter) sb.AppendFormat("Printer.IsLocalPrinter - {0}/{1}, ", pi1.isLocalPrinter, pi2.isLocalPrinter);
         if (pi1.materials.StringsDiff(pi2.materials)) sb.AppendFormat("Printer.Materials - {0}/{1}, ", pi1.materials, pi2.materials);

         return sb.Length > 0 ? sb.ToString() : null;
      }

      #endregion

      #region INotifyPropertyChanged Members

      /// <summary>
      /// Starts with an empty handler so that raising works when nothing has subscribed.
      /// </summary>
      public event PropertyChangedEventHandler PropertyChanged = (s, e) => { };

      private void OnPropertyChanged(String prop)
      {
         if (PropertyChanged != null)
         {
            PropertyChanged(this, new PropertyChangedEventArgs(prop));
         }
      }

      #endregion

      #region Private Methods

      private string SerialNumberFromUDN()
      {
         string ser = "";
         if (this.udn != null && !this.udn.Equals(""))
         {
            ser = "";
            // Takes the suffix starting at the last of the characters P, T, M, J, K or D;
            // "ABCP00123" has P at index 3 and yields "P00123". A match at index 0 or 1, or no
            // match, returns an empty string.
            int index = this.udn.LastIndexOfAny("PTMJKD".ToCharArray());
            if (index > 1 && index < this.udn.Length)
               ser = this.udn.Substring(index, this.udn.Length - index);
         }

         return ser;
      }

      private string UDNFromSerialNumber()
      {
         string udn = "";
         if (this.serialNumber != null && !this.serialNumber.Equals(""))
         {
            // Example: model "X" and serial "P00123" give "XP00123".
            udn = string.Format("{0}{1}", Gender.Model, this.serialNumber);
         }

         return udn;
      }

      private string ProperlyFormatSerialNumber(string serNumber)
      {
         string zeros = "00000";
         string newSerNumber = serNumber;


         // Pads only serials that start with a non-digit and are shorter than six characters,
         // putting zeros after the first character to reach six, so "P" becomes "P00000" while
         // "123" and "P123456" stay unchanged. Only non-empty strings arrive here because the
         // setter checks first.
         if (!char.IsDigit(serNumber[0]) && serNumber.Length < 6)
         {
            newSerNumber = serNumber[0] + zeros.Substring(0, 6 - serNumber.Length) + serNumber.Substring(1, serNumber.Length - 1);
         }

         return newSerNumber;
      }

      #endregion
   }
}
