using System.IO;
using System.Windows.Forms;
using GALRERIO.Cad.Translator;
using SOLSAREL.PlasmaTech;

namespace VelviZa
{
    /// <summary>
    /// The program needs a machine file to make jobs.
    /// </summary>
    public static class MachineValidator
    {
        /// <summary>
        /// True when the machine settings lead to an existing machine file; otherwise says where
        /// none was found and gives false.
        /// </summary>
        public static bool Validate()
        {
            var machineFile = MachineDefaultParams.Instance.ResolveMachineFile();
            if (machineFile != null && File.Exists(machineFile))
                return true;
            MessageBox.Show(string.Format(TR.Translate("No machine file (*.jdptr) found in {0}"), MachineDefaultParams.Instance.MachineFolder),
                TR.Translate("Machine"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            return false;
        }
    }
}
