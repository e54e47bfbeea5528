/*
 * Extension methods that store plasma material and cut data in an archive `DataDictionary` and
 * read it back. Each value is written as a JSON string under its own key inside a nested
 * dictionary, stored under the caller's name. Properties that are null are simply not written. The
 * readers test for each key, so missing entries come back as null or a default. Key names written
 * here must match the ones the readers look up.
 */
using GALRERIO.Cad.CCUtils;
using SOLSAREL.Units;
using Solsarel.Core;
using Solsarel.Core.Units;
using Solsarel.Tech.Plasma;
using System;
using WindMill.Archive;
using Newtonsoft.Json;

namespace SOLSAREL.Models
{
    public static class PlasmaSerialize
    {
        public static void AddMaterial(this DataDictionary dd, string name, JD2Material mat)
        {
            // A null material writes nothing, and `GetMaterial` then returns null for this name.
            if (mat != null)
            {
                DataDictionary data = new DataDictionary();
                if (mat.Material != null)
                {
                    data.AddValue("Material", JsonConvert.SerializeObject(mat.Material));                    
                }

                if (mat.Thickness != null)
                {
                    data.AddValue("Thickness", JsonConvert.SerializeObject(mat.Thickness));
                }

                dd.AddValue(name, data);
            }
        }

        /// <summary>
        /// Returns null when the name is absent, or when either the material or the thickness is
        /// missing from the stored data.
        /// </summary>
        public static JD2Material GetMaterial(this DataDictionary dd, string name)
        {
            if (!dd.Contains(name))return null;

            DataDictionary inn = dd.GetValue<DataDictionary>(name);
            Material material = null;
            if (inn.Contains("Material"))
            {
                material = JsonConvert.DeserializeObject<Material>(inn.GetString("Material"));
            }

            MaterialThicknessWrapper thickness = null;
            if (inn.Contains("Thickness"))
            {
                thickness = JsonConvert.DeserializeObject<MaterialThicknessWrapper>(inn.GetString("Thickness"));
            }

            JD2Material solsarel = null;
            if (material != null && thickness!=null)solsarel = new JD2Material(material, thickness);

            return solsarel;
        }

        /// <summary>
        /// `Enum.Parse` is case-sensitive here and throws if the stored string is not a member of
        /// `T`.
        /// </summary>
        public static T GetEnum<T>(this DataDictionary dd,string name)
        {            
            return (T)Enum.Parse(typeof(T), dd.GetString(name));
        }

        public static void StorePlasmaData(this DataDictionary dd, string name, JD2PlasmaData data)
        {
            // A null object adds no entry, so `GetPlasmaData` returns null for this name.
            if (data == null) return;
            DataDictionary jsonDictionary = new DataDictionary();

            if (data.Material != null)
            {
                jsonDictionary.AddValue("Material", JsonConvert.SerializeObject(data.Material));
            }

            if (data.ConsumableGroup != null)
            {
                jsonDictionary.AddValue("ConsumableGroup", JsonConvert.SerializeObject(data.ConsumableGroup));
            }

            if (data.CutSetting != null)
            {
                jsonDictionary.AddValue("CutSetting", JsonConvert.SerializeObject(data.CutSetting));
            }

            if (data.PlasmaGas != null)
            {
                jsonDictionary.AddValue("PlasmaGas", JsonConvert.SerializeObject(data.PlasmaGas));
            }

            if (data.PlasmaProcess != null)
            {
                jsonDictionary.AddValue("PlasmaProcess", JsonConvert.SerializeObject(data.PlasmaProcess));
            }

            if (data.Quality != null)
            {
                // Quality is stored under "PlasmaQualityWrapper", not "Quality", and
                // `GetPlasmaData` reads the same key.
                jsonDictionary.AddValue("PlasmaQualityWrapper", JsonConvert.SerializeObject(data.Quality));
            }

            if (data.ShieldGas != null)
            {
                jsonDictionary.AddValue("ShieldGas", JsonConvert.SerializeObject(data.ShieldGas));
            }

            if (data.Unit != null)
            {
                jsonDictionary.AddValue("Unit", JsonConvert.SerializeObject(data.Unit));
            }

            dd.AddValue(name, jsonDictionary);
        }

        /// <summary>
        /// Each field is read on its own. A missing key or a value that fails to deserialize is
        /// swallowed and leaves that field null, so one bad entry does not stop the rest from
        /// loading.
        /// </summary>
        public static JD2PlasmaData GetPlasmaData(this DataDictionary dd, string name)
        {
            if (!dd.Contains(name)) return null;

            DataDictionary jsonDictionary = dd.GetValue<DataDictionary>(name);
            
            Material material = null;
            if (jsonDictionary.Contains("Material"))
            {
                try
                {
                    material = JsonConvert.DeserializeObject<Material>(jsonDictionary.GetString("Material"));
                }
                catch { }
            }            

            ConsumableGroupAlias consumableGroup = null;
            if (jsonDictionary.Contains("ConsumableGroup"))
            {
                try
                {
                    consumableGroup = JsonConvert.DeserializeObject<ConsumableGroupAlias>(jsonDictionary.GetString("ConsumableGroup"));
                }
                catch { }
            }

            CutSetting cutSetting = null;
            if (jsonDictionary.Contains("CutSetting"))
            {
                try
                {
                    cutSetting = JsonConvert.DeserializeObject<CutSetting>(jsonDictionary.GetString("CutSetting"));
                }
                catch { }
            }

            Gas plasmaGas = null;
            if (jsonDictionary.Contains("PlasmaGas"))
            {
                try
                {
                    plasmaGas = JsonConvert.DeserializeObject<Gas>(jsonDictionary.GetString("PlasmaGas"));
                }
                catch { }
            }

            PlasmaProcess plasmaProcess = null;
            if (jsonDictionary.Contains("PlasmaProcess"))
            {
                try
                {
                    plasmaProcess = JsonConvert.DeserializeObject<PlasmaProcess>(jsonDictionary.GetString("PlasmaProcess"));
                }
                catch { }
            }

            // Quality is the only field with a non-null fallback. It is replaced only when the
            // stored JSON deserializes.
            PlasmaQualityWrapper quality = new PlasmaQualityWrapper(0,"quality");
            if (jsonDictionary.Contains("PlasmaQualityWrapper"))
            {
                try
                {
                    quality = JsonConvert.DeserializeObject<PlasmaQualityWrapper>(jsonDictionary.GetString("PlasmaQualityWrapper"));
                }
                catch { }
            }

            Gas shildGas = null;
            if (jsonDictionary.Contains("ShieldGas"))
            {
                try
                {
                    shildGas = JsonConvert.DeserializeObject<Gas>(jsonDictionary.GetString("ShieldGas"));
                }
                catch { }
            }

            UnitDetail unit = null;
            if (jsonDictionary.Contains("Unit"))
            {
                try
                {
                    unit = JsonConvert.DeserializeObject<UnitDetail>(jsonDictionary.GetString("Unit"));
                }
                catch { }
            }

            // The constructor order differs from the write order in `StorePlasmaData`. Here shield
            // gas and plasma gas come before quality.
            return new JD2PlasmaData(material, shildGas, plasmaGas, quality, consumableGroup, cutSetting, plasmaProcess, unit);
        }
    }
}
