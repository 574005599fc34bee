/*
 * Pairs a display name with a UnitSystems value from Telnedex.Units; the constructor sets both,
 * and both properties remain publicly settable.
 */
namespace Telnedex.ServiceTypes.General
{
   using Telnedex.Units;

   /// <summary>A Unit System class.</summary>
   public class UnitSystemInfo
   {
      #region Properties

      public string Name { get; set; }

      public UnitSystems UnitSystem { get; set; }

      #endregion

      public UnitSystemInfo(string name, UnitSystems unitSystem)
      {
         Name = name;
         UnitSystem = unitSystem;
      }
   }
}
