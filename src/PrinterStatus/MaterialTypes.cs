namespace Telnedex.ServiceTypes.PrinterStatus
{
    /// <summary>
    /// The role of the material in a cassette.
    /// </summary>
    public enum MaterialTypes
    {
        Model,
        Support
    }
}
