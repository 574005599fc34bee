namespace Telnedex.ServiceTypes.PrinterStatus
{
    #region Using Directives
    using System;
    using System.Diagnostics;
    using ResManager = Telnedex.ServiceTypes.GlobalResources.Resources;
    #endregion

    /// <summary>
    /// The states a printer reports.
    /// </summary>
    public enum PrinterStates
    {
        Available,
        Printing,
        Scanning,
        Pausing,
        Paused,
        Finishing,
        Complete,
        Removing,
        Error,
        NotAvailable
    }

    public static class PrinterStatesExtensions
    {
        /// <summary>
        /// The printer reports its state by name, matched here ignoring case. Empty or unknown
        /// text gives NotAvailable and is traced with the caller's context.
        /// </summary>
        public static PrinterStates ToPrinterState(this string status, string context)
        {
            foreach (PrinterStates state in Enum.GetValues(typeof(PrinterStates)))
            {
                if (string.Equals(state.ToString(), status, StringComparison.OrdinalIgnoreCase))
                {
                    return state;
                }
            }

            Trace.WriteLine(string.Format("Unknown printer status [{0}] {1}", status, context));
            return PrinterStates.NotAvailable;
        }

        /// <summary>
        /// The state's display text from the resources.
        /// </summary>
        public static string ToLocalizedString(this PrinterStates state)
        {
            return ResManager.ResourceManager.GetString("PrinterState_" + state, ResManager.Culture);
        }
    }
}
