using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.Translator;
using Solsarel.Core;
using Solsarel.Core.Units;
using SOLSAREL.AppFrameWork;
using SOLSAREL.PlasmaTech;
using SOLSAREL.Units;
using BELTETRA.OCDotNet;
using Solsarel.Tech.Plasma;
using Newtonsoft.Json;

namespace SOLSAREL.Models
{
	/// <summary>
	/// Extension Methods to obtain child nodes (Models, Layers or Sources) depending on a criteria.
	/// </summary>
	public static class FindModelExtension
	{
		/// <summary>
		/// True if a matching TubeCamModel for this profile exists
		/// </summary>
		public static bool HasJobModelByProfile(this JD2Project project, ProfileInfo profile)
		{
			//Search the project for a tube CAM model
			//with the given profile and return it if existing
			foreach (var model in project.ItemsOfType<TubeCamModel>())
				if (model.MatchProfile(profile))
					return true;
			return false;
		}

		/// <summary>
		/// Return model of profile or Create new one for this profile 
		/// </summary>
		public static TubeCamModel FindOrCreateModelByProfile(this JD2Project project, ProfileInfo profile)
		{
			//Search the project for a tube CAM model
			//with the given profile and return it if existing
			foreach (var model in project.ItemsOfType<TubeCamModel>())
				if (model.MatchProfile(profile))
					return model;

			// The new model is only returned; it is not added to the project here, so a second
			// call with the same profile makes another one.
			var result= new TubeCamModel(profile);

			//Otherwise create a new model with the given profile
			result.Name = $"JOB {profile.GetProfileDescription()}";
			return result;
		}

		/// <summary>
		/// Return model matching the given thickness or create a new one for this thickness
		/// </summary>
		public static PlateCamModel FindOrCreatePlateModelByThickness(this JD2Project project, double thickness)
		{
			//Search the project for a plate CAM model
			//with the given thickness and return it if existing
			foreach (PlateCamModel model in project.ItemsOfType<PlateCamModel>())
				if (model.MatchThickness(thickness))
					return model;

			//Otherwise create a new plate model with the given thickness
			var material = GetMaterialByTickness(thickness);
			// As with tubes, the plate model is created but not attached to the project.
			PlateCamModel result = new PlateCamModel(material)
			{
				Name = $"PLATE JOB {GlobalUnitSystem.ToDisplayLengthStringWithUnits(thickness, 2)}"
			};
			return result;
		}

		// Fetch material by plate thickness
		private static JD2Material GetMaterialByTickness(double thickness)
		{
			// The plasma tech repository is rebuilt from the machine file on every call; nothing
			// is cached.
			var path = MachineDefaultParams.Instance.ResolveMachineFile();

			JsonSerializerSettings settings = new JsonSerializerSettings();
			settings.DefaultValueHandling = DefaultValueHandling.Ignore;
			settings.Formatting = Formatting.Indented;
			var detailProvider = new DefaultUnitDetailProvider();
			var serial = new JsonObjectSerializer(settings);
			var rep = new PlasmaTechRepositoryFactory(detailProvider, serial).Create(path);

			Solsarel.Tech.Plasma.Material material = PCC.GetDefaultMaterial(rep);
			// Thickness is looked up only in the repository's default material, whatever thickness
			// is asked for.
			var tickness = PCC.FindThickness(rep, material, thickness);
			return new JD2Material(material, tickness);
		}



		/// <summary>
		/// Description for this profile
		/// </summary>
		public static string GetProfileDescription(this ProfileInfo profile)
		{
			if (profile.ProfileType == ProfileType.Round) //Round/Tube
			{
				var desc = TR.Translate("Round");
				return $"{desc}: {Round(profile.Diameter)}x{Round(profile.Thickness)}"
						+ $" [{GlobalUnitSystem.LengthName()}]";
			}
			if (profile.ProfileType == ProfileType.Rectangular) //re
			{
				var desc = TR.Translate("Rectangular");
				return $"{desc}: {Round(profile.SizeX)}x{Round(profile.SizeY)}x{Round(profile.Thickness)}"
						+ $" [{GlobalUnitSystem.LengthName()}]";
			}
			if (profile.ProfileType == ProfileType.Square) //qu
			{
				var desc = TR.Translate("Square");
				return $"{desc}: {Round(profile.SizeX)}x{Round(profile.Thickness)}"
						+ $" [{GlobalUnitSystem.LengthName()}]";
			}
			// Any profile type other than round, rectangular or square gets the translated
			// "Unknow" text and no dimensions.
			return TR.Translate("Unknow");
		}

		private static double Round(double val)
		{
			// Converts to the display unit with 2 decimals, so every number in a description
			// follows the global unit system.
			return GlobalUnitSystem.ToDisplayLength(val, 2);
		}
	}
}
