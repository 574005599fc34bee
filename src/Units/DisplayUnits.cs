namespace Telnedex.Units
{
   /// <summary>The unit systems a user can pick for display.</summary>
   public enum UnitSystems
   {
      English,
      Metric
   }

   /// <summary>The kinds of quantity that are converted for display.</summary>
   public enum DisplayUnitTypes
   {
      Volume
   }

   /// <summary>Converts internal values to the units of the user's unit system.</summary>
   public static class DisplayUnits
   {
      private const double CubicCentimetersPerCubicInch = 16.387064;

      /// <summary>
      /// Internal volumes are in cc. Metric keeps the value and names it "cc"; English gives
      /// cubic inches and names them "in3".
      /// </summary>
      public static void ConvertFromInternalToDisplay(UnitSystems uSystem, DisplayUnitTypes uType, double internalValue, out double userUnit, out string units)
      {
         if (uSystem == UnitSystems.English)
         {
            userUnit = internalValue / CubicCentimetersPerCubicInch;
            units = "in3";
         }
         else
         {
            userUnit = internalValue;
            units = "cc";
         }
      }
   }
}
