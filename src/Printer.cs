/*
 * Holds a printer for the service layer. Type, name, location and address are fixed by the
 * constructor and only readable afterwards. The serial number stays settable.
 */
namespace Telnedex.ServiceTypes
{
    #region Using Directives
    using System.Net;
    using Telnedex.ServiceTypes.PrinterStatus;
    #endregion

    /// <summary>
    /// A service layer printer, as PrinterItem.ToPrinter hands it on.
    /// </summary>
    public class Printer
    {
        public Printer(PrinterGender gender, string name, string location, IPAddress ipAddress)
        {
            this.Gender = gender;
            this.Name = name;
            this.Location = location;
            this.IPAddress = ipAddress;
        }

        public PrinterGender Gender { get; private set; }

        public string Name { get; private set; }

        public string Location { get; private set; }

        public IPAddress IPAddress { get; private set; }

        /// <summary>
        /// The constructor leaves this null; PrinterItem.ToPrinter fills it from the item's serial,
        /// as the P00456 check shows.
        /// </summary>
        public string SerialNumber { get; set; }
    }
}
