/*
 * Event data that carries one PrinterStatusItem in a readonly field set by the constructor.
 */
using System;

namespace Telnedex.ServiceTypes.PrinterStatus
{
   public class NextStatusEventArgs : EventArgs
   {
      public readonly PrinterStatusItem StatusItem;

      public NextStatusEventArgs(PrinterStatusItem statusItem)
      {
         StatusItem = statusItem;
      }
   }
}
