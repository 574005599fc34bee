/*
 * Pairs a display name with the scale factor for that STL unit; the constructor sets both, and
 * both properties remain publicly settable.
 */
namespace Telnedex.ServiceTypes.General
{
   /// <summary>An STL unit class.</summary>
   public class STLUnitInfo
   {
      #region Properties

      public string Name { get; set; }

      public double STLUnitScale { get; set; }

      #endregion

      public STLUnitInfo(string name, double scale)
      {
         Name = name;
         STLUnitScale = scale;
      }
   }
}
