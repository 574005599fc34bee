namespace Telnedex.ServiceTypes.PrinterStatus
{
    /// <summary>
    /// The kinds of printer.
    /// </summary>
    public enum PrinterTypes
    {
        Desktop,
        Production
    }

    /// <summary>
    /// What a printer type carries: its UDN prefix (Model) and the label shown with its name.
    /// One instance is shared per type.
    /// </summary>
    public class PrinterGender
    {
        private static readonly PrinterGender Desktop = new PrinterGender(PrinterTypes.Desktop, "DT", "Desktop");
        private static readonly PrinterGender Production = new PrinterGender(PrinterTypes.Production, "PR", "Production");

        private PrinterGender(PrinterTypes type, string model, string typeLabel)
        {
            this.Type = type;
            this.Model = model;
            this.TypeLabel = typeLabel;
        }

        public PrinterTypes Type { get; private set; }

        public string Model { get; private set; }

        public string TypeLabel { get; private set; }

        public static PrinterGender FromPrinterType(PrinterTypes type)
        {
            return type == PrinterTypes.Production ? Production : Desktop;
        }
    }
}
