/*
 * Declares the handler signature for events carrying NextStatusEventArgs.
 */
namespace Telnedex.ServiceTypes.PrinterStatus
{
	public delegate void NextStatusEventHandler(object sender, NextStatusEventArgs e);
}
