using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Sequences;
using Ixtarex.Templates;

namespace Game
{
	/// <summary>
	/// Displatys a placeholder for a group of pawns around the game objectits attached to
	/// </summary>
	[Scriptable]
	[Component( "Gameplay/Formation Zone" , false )]
	public class FormationZoneComponent : Component , IFastAccess
	{
		#region Properties

		/// <summary>
		/// The box is stored as encounterSize. These properties are write-only and serve as
		/// configuration inputs.
		/// </summary>
		public AxisBox3 Box
		{
			set { this.encounterSize = value; }
		}

		public float MaxInterval
		{
			get { return this.maxInterval; }
			set { this.maxInterval = value; }
		}

		public float MaxDepth
		{
			set { this.maxDepth = value; }
		}

		#endregion
		void IFastAccess.SetFastValue( int token , int level , object value )
		{
		}

		AxisBox3 encounterSize;
		float maxInterval;
		float maxDepth;
	}
}
