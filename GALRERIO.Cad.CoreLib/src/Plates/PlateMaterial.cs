namespace GALRERIO.Cad.CoreLib.Plates
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Xml;

    using GALRERIO.Cad.Translator;
    using GALRERIO.Cad.Utils;
    using GALRERIO.Cad.Logger;

    /// <summary>
    /// A class representing a material.
    /// </summary>
    public class PlateMaterial : ModelItem
    {
        public enum NoSilkReasons
        {
            /// <summary>
            /// Silk printing on plate is not allowed for this material
            /// </summary>
            SilkNotAllowed,
            NoSilkMachine,
            /// <summary>
            /// Plate is longer than max Silk machine supports
            /// </summary>
            PlateTooBig,
            /// <summary>
            /// Plate is shorter than min Silk machine supports
            /// </summary>
            PlateTooSmall,
            /// <summary>
            /// No reason, silk is allowed and possible
            /// </summary>
            NoReason,
            NoPlateMaterial
        }

        /// <summary>
        /// Margin kept free on each side of a sheet; the netto sizes below subtract it twice, once
        /// per side.
        /// </summary>
        public double SheetEdge;

        /// <summary>
        /// Usable length after both edges. Example: MaxLen 3000 with SheetEdge 10 gives 2980.
        /// </summary>
        public double MaxLenNetto { get { return MaxLen - ( 2.0 * SheetEdge ); } }

        public double MaxWidthNetto { get { return MaxWidth - ( 2.0 * SheetEdge ); } }

        public bool BendIndication { get; set; }

        /// <summary>
        /// Material ids whose short id starts with "3" get 2.8, every other id gets 7.85. Throws if
        /// Id is null or shorter than 3 characters, because MaterialShortId is used.
        /// </summary>
        public double Density
        {
            get
            {
                if ( MaterialShortId.StartsWith("3") )
                    return 2.8;
                return 7.85;
            }
        }

        public enum PlateTypes {FlatPlate = 1, BendedPlate,}

        /// <summary>
        /// the thickness of the material.
        /// </summary>
        public double Thickness;
        /// <summary>
        /// the minimum length of the material.
        /// </summary>
        public double MinLen;
        /// <summary>
        /// the minimum width of the material.
        /// </summary>
        public double MinWidth;
        /// <summary>
        /// the long dimension of the material.
        /// </summary>
        public double MaxLen;
        /// <summary>
        /// the small dimension of the material.
        /// </summary>
        public double MaxWidth;
        /// <summary>
        /// true if silk technology is to be used.
        /// </summary>
        public bool SilkTechnologie;
        /// <summary>
        /// true if foil coated on one or both sides use 0 or 1.
        /// </summary>
        public int Foilcoated;
        /// <summary>
        /// true is material is available in stock
        /// </summary>
        public bool Available;
        /// <summary>
        /// the quantity of the material.
        /// </summary>
        public int Amount;
        /// <summary>
        /// the description in Dutch for this material.
        /// </summary>
        public string DescriptionNL = "";
        /// <summary>
        /// the description in German for this material.
        /// </summary>
        public string DescriptionDE = "";
        /// <summary>
        /// the description in English for this material.
        /// </summary>
        public string DescriptionEN = "";
        /// <summary>
        /// the technology for this material: O=oxygen, B=both (O and N).
        /// </summary>
        public string CutTechnologie = "O";
        /// <summary>
        /// The default silk machine name.
        /// </summary>
        public string SilkMachineName = "";
        /// <summary>
        /// The sorting index of this material.
        /// </summary>
        public int SortIndex;
        /// <summary>
        /// The grinding direction 0, 1
        /// </summary>
        public string GrindingDirection = "0";
        /// <summary>
        /// The minimum gap per material type.
        /// </summary>
        public Dictionary<string, double> MinGap = new Dictionary<string, double>();

        /// <summary>
        /// Empty constructor.
        /// </summary>
        public PlateMaterial()
        {
            
        }

        /// <summary>
        /// Whether or not this material has a grinding direction
        /// </summary>
        public bool HasGrindingDirection
        {
            get
            {
                return GrindingDirection == "1";
            }
        }

        /// <summary>
        /// If the cut technology can change from the default setting of the material.
        /// </summary>
        public bool AllowChangeTechnology
        {
            get { return CutTechnologie == "B"; }
        }

        /// <summary>
        /// If the plate can be printed with silk.
        /// </summary>
        /// <returns></returns>
        public bool AllowSilkTechnologie()
        {
            // Silk needs both the material flag and a machine name; a null or empty
            // SilkMachineName blocks silk even when SilkTechnologie is true.
            return SilkTechnologie && !string.IsNullOrEmpty(this.SilkMachineName);
        }

        /// <summary>
        /// Constructor for selective arguments.
        /// </summary>
        /// <param name="id">The id of the material.</param>
        /// <param name="available">True if available, False if not.</param>
        public PlateMaterial(string id, bool available)
        {
            this.Id = id;
            this.Available = available;
        }

        /// <summary>
        /// Equals compares only Id but the hash comes from the base class, so two materials that
        /// are Equal can still hash apart in dictionaries and sets.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            PlateMaterial other = obj as PlateMaterial;
            if ( other == null )
                return false;
            return other.Id == this.Id;
        }

        /// <summary>
        /// Gets the description in the given language.
        /// </summary>
        /// <returns></returns>
        public string GetTranslatedDescription(string language)
        {
            // Any language other than "de-DE" or "nl-NL", null included, falls back to English.
            switch ( language )
            {
                    case "de-DE":
                    return this.DescriptionDE;
                    case "nl-NL":
                    return this.DescriptionNL;
                    default:
                    return this.DescriptionEN;
            }
        }

        /// <summary>
        /// Returns a string representation of this material.
        /// In this case, the Desciption (currrent language) is returned.
        /// </summary>
        /// <returns>Description String</returns>
        public override string ToString()
        {
            return this.GetTranslatedDescription(TR.CurrentLanguage);
        }

        /// <summary>
        /// Sets Amount as a side effect and replaces any existing file. Id throws if null, because
        /// ToString is called on it.
        /// </summary>
        public void WriteMaterialXML(string xmlFile, int numberOfDXF, PlateTypes type, bool silkTechnology, string grindDirection)
        {
            this.Amount = numberOfDXF;
            if ( File.Exists(xmlFile) ) File.Delete(xmlFile);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(@"<PlateMaterial></PlateMaterial>");
            // Any exception while building the elements is passed on, and the file is only saved
            // when all elements were written.
            bool completed = false;
            try
            {
                WriteNameValue(doc, "PlateType", type.ToString());
                WriteNameValue(doc, "Id", this.Id.ToString());
                // Thickness is written with a point as decimal separator, whatever the culture.
                WriteNameValue(doc, "Thickness", this.Thickness.ToString(CultureInfo.InvariantCulture));
                WriteNameValue(doc, "CutTechn", this.CutTechnologie);
                WriteNameValue(doc, "SilkMachine", this.SilkMachineName);
                WriteNameValue(doc, "SilkTechnologie", silkTechnology.ToString());
                WriteNameValue(doc, "Foilcoated", this.Foilcoated.ToString());
                WriteNameValue(doc, "GrindingDirection", grindDirection);
                WriteNameValue(doc, "Amount", this.Amount.ToString());
                completed = true;
            }
            finally
            {
                if ( completed ) doc.Save(xmlFile);
            }
        }

        public string MaterialShortId
        {
            get
            {
                // Throws ArgumentOutOfRangeException if Id is shorter than 3 characters.
                return this.Id.Substring(0, 3);
            }
        }

        public string MaterialTypeId
        {
            get
            {
                return this.Id.Substring(0, 1);
            }
        }

        private void WriteNameValue(XmlDocument doc, string name, string value)
        {
            // Null or empty values are skipped, so an empty SilkMachineName or GrindingDirection
            // leaves no element at all.
            if ( !string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(value) )
            {
                XmlElement root = doc.DocumentElement;
                XmlElement child = doc.CreateElement(name);
                child.InnerText = value;
                root.AppendChild(child);
            }
        }

        /// <summary>
        /// Returns the material code (so it does not include thickness!)
        /// </summary>
        public string MaterialCode
        {
            get
            {
                // The two parts overlap on the third character. Example: Id "ABCDEF" gives
                // "ABC|CDE". Needs an Id of at least 5 characters.
                return this.Id.Substring(0, 3) + "|" + this.Id.Substring(2, 3);
            }
        }

        /// <summary>
        /// Check the other PlateMaterial and determines if both are the same.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool SameMaterial(PlateMaterial other)
        {
            // Throws if other is null, unlike SameMaterialShortId.
            return this.Id == other.Id;
        }

        /// <summary>
        /// Check the other PlateMaterial and determines if both are the same.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool SameMaterialShortId(PlateMaterial other)
        {
            if ( other == null ) return false;
            return this.MaterialShortId == other.MaterialShortId;
        }
    }
}
