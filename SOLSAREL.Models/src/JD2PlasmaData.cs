using Solsarel.Core.Units;
using Solsarel.Tech.Plasma;

namespace SOLSAREL.Models
{
    /// <summary>
    /// Contains the complete plasma data set
    /// </summary>
    public class JD2PlasmaData
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public JD2PlasmaData()
        { }

        /// <summary>
        /// Constructor
        /// </summary>
        public JD2PlasmaData(Material material, Gas shieldGas, Gas plasmaGas, PlasmaQualityWrapper quality, 
            ConsumableGroupAlias consumableGroup, CutSetting cutSettings, PlasmaProcess plasmaProcess, UnitDetail unit)
        {
            Material = material;
            ShieldGas = shieldGas;
            PlasmaGas = plasmaGas;
            Quality = quality;
            ConsumableGroup = consumableGroup;
            CutSetting = cutSettings;
            PlasmaProcess = plasmaProcess;

            // The parameterless constructor leaves every property null; these getters have no
            // setters, so values can only come in through this constructor.
            Unit = unit;
        }


        /// <summary>
        /// Get kerf width/Lichtfuge
        /// </summary>
        public double KerfWidth
        {
            get
            {
                double val;
                // Without cut settings the kerf is 0, and every offset derived from it is 0 too.
                if (CutSetting != null)
                    val = CutSetting.Kerf;
                else
                    val = 0;
                return val;
            }
        }

        /// <summary>
        /// Get/Set Material
        /// </summary>
        public Material Material { get; }

        /// <summary>
        /// Get/Set shield gas
        /// </summary>
        public Gas ShieldGas { get; }

        /// <summary>
        /// Get/Set plasma gas
        /// </summary>
        public Gas PlasmaGas { get; }

        /// <summary>
        /// Get/Set the quality
        /// </summary>
        public PlasmaQualityWrapper Quality { get; }

        /// <summary>
        /// Get/Set the setting
        /// </summary>
        public ConsumableGroupAlias ConsumableGroup { get; }

        /// <summary>
        /// The cut settings
        /// </summary>
        public CutSetting CutSetting { get; }

        /// <summary>
        /// Get/Set the process
        /// </summary>
        public PlasmaProcess PlasmaProcess { get; }

        /// <summary>
        /// The unit
        /// </summary>
        public UnitDetail Unit { get; }
    }
}
