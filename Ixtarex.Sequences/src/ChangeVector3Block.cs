/*
 * Builds a new vector from the value on the vector input and writes it to the result output. The
 * three nullable component values are evaluated on every run and passed to Change as they are,
 * null included. The input may hold a PVector3 or a string, and a string is handed to
 * PVector3.particular.Change.
 */
using System;
using Ixtarex.Sequences;
using Ixtarex.Engine;


namespace Ixtarex.Sequences
{
	[SequenceBlock("Change Vector3", "Action/Vector3 Operations")]
	internal class ChangeVector3Block : ActionBlock
	{
		#region Members

		SequenceProperty<float?> modifiedX = new SequenceProperty<float?>(null);
		SequenceProperty<float?> modifiedY = new SequenceProperty<float?>(null);
		SequenceProperty<float?> modifiedZ = new SequenceProperty<float?>(null);

		Connection inConnection = null;
		Connection outConnection = null;
		Connection vector3Connection = null;
		Connection resultConnection = null;

		#endregion

		#region Properties

		public override string Text
		{
			get
			{
				return base.Text;
			}
		}

		#endregion

		#region Constructors

		public ChangeVector3Block()
		{
		}

		#endregion

		#region Methods

		public override void Run( Connection input, IScriptContext context, RunResult result )
		{ 
			// A null input returns without writing, so the result output keeps whatever it held
			// before.
			object objVector = vector3Connection.Value;
			if( objVector != null )
			{
                float? mX = modifiedX.Evaluate();
                float? mY = modifiedY.Evaluate();
                float? mZ = modifiedZ.Evaluate();
                // If the input is neither a PVector3 nor a string, this default vector is what
                // ends up on the result output.
                PVector3 newVector = new PVector3();

				// This is an exact type match, so a subclass of PVector3 fits neither branch.
				if ( objVector.GetType() == typeof( PVector3 ) )
				{
					PVector3 vector = (PVector3)objVector;
					newVector = vector.Change(mX, mY, mZ);
				}
				else if ( objVector.GetType() == typeof( string ) )
				{     
					// Parse the string
					string vector = (string)objVector;
					newVector = PVector3.particular.Change(vector, mX, mY, mZ);
				}

				resultConnection.Value = newVector;
			}
		}

		#endregion

	}
}
