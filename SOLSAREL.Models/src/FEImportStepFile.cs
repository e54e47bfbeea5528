/*
 * Turns a STEP file into a list of FEItem objects in two stages: ImportModel reads the file and
 * detects features, then FEConvert.MakeFrameItems builds items from the model's top-level
 * children. ImportFromStep only wraps Import on a fresh instance, and ModelFromStepFile is public
 * so callers can get the intermediate model without the conversion step.
 */
namespace SOLSAREL.Models
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Class FEImportStepFile.
    /// </summary>
    public class FEImportStepFile
    {
        #region Methods

        /// <summary>
        /// Imports the from step.
        /// </summary>
        ///
        /// <param name="stepfile">The stepfile.</param>
        ///
        /// <returns>List&lt;FEItem&gt;.</returns>
        public static List<FEItem> ImportFromStep(string stepfile)
        {
            var importer = new FEImportStepFile();
            var result = importer.Import(stepfile);
            return result;
        }

        /// <summary>
        /// 主要方法
        /// 1.识别模型
        /// 2.构建树模型 返回顶层部件
        /// </summary>
        ///
        /// <param name="stepfile">.</param>
        ///
        /// <returns>List&lt;FEItem&gt;.</returns>
        public List<FEItem> Import(string stepfile)
        {
            ImportModel feModel = ModelFromStepFile(stepfile);

            // Only the model's direct children are handed on; what they turn into is decided in
            // FEConvert.
            var frameitems = FEConvert.MakeFrameItems(feModel.Children);

            return frameitems;
        }

        public static ImportModel ModelFromStepFile(string stepfile)
        {
            var feModel = new ImportModel();
            feModel.ImportStepfileDetectFeatures(stepfile);
            return feModel;
        }

        #endregion Methods
    }
}
