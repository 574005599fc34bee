namespace Telnedex.ServiceTypes.PrinterStatus
{
    /// <summary>
    /// Single- or dual-model-bay printer.
    /// </summary>
    public enum MaterialBayConfiguration
    {
        Single,
        Dual
    }
}
