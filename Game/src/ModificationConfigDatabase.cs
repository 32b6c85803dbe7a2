using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// Applies an outfit (or a faction's look) to a menu character through its skins: the skin
	/// managers under it select the skin whose criterion is the outfit's id or the faction's name.
	/// </summary>
	public static class ModificationConfigDatabase
	{
		/// <summary>
		/// The mesh takes the skin of the upgrade's outfit.
		/// </summary>
		public static void SetModificationMeshMaterial(MeshComponent mesh, OutfitUpData outfitUp)
		{
			SelectSkins(mesh.GameObject, outfitUp.Parent?.OutfitID, true);
		}

		/// <summary>
		/// The character takes the skin of the upgrade's outfit, when apply is set.
		/// </summary>
		public static void SetModificationComponents(GameObject character, OutfitUpData outfitUp, bool apply)
		{
			SelectSkins(character, outfitUp.Parent?.OutfitID, apply);
		}

		/// <summary>
		/// The character takes the skin of that faction, when apply is set.
		/// </summary>
		public static void SetFactionComponents(GameObject character, string faction, bool apply)
		{
			SelectSkins(character, faction, apply);
		}

		private static void SelectSkins(GameObject go, string criterion, bool apply)
		{
			if (!apply || go == null || string.IsNullOrEmpty(criterion))
				return;
			foreach (SkinManagerComponent skinManager in go.GetComponentsInChildren<SkinManagerComponent>(true))
				skinManager.SelectSkinFromCriteria(new List<string> { criterion });
		}
	}
}
