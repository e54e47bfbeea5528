using System.Collections.Generic;

namespace Solsarel.Core.Units
{
    /// <summary>
    /// A unit of measure, e.g. Inch / "in".
    /// </summary>
    public class UnitDetail
    {
        public string Name { get; set; }
        public string Abbreviation { get; set; }
    }

    public interface IUnitDetailProvider
    {
        /// <summary>
        /// The unit with that abbreviation; an unknown one throws KeyNotFoundException.
        /// </summary>
        UnitDetail GetUnit(string abbreviation);
    }

    /// <summary>
    /// Knows the linear units of the technology files: inch and millimetre.
    /// </summary>
    public class DefaultUnitDetailProvider : IUnitDetailProvider
    {
        private static readonly Dictionary<string, string> names = new Dictionary<string, string>
        {
            ["in"] = "Inch",
            ["mm"] = "Millimeter",
        };

        public UnitDetail GetUnit(string abbreviation)
        {
            return new UnitDetail { Name = names[abbreviation], Abbreviation = abbreviation };
        }
    }
}
