/*
 * Normalizes the vector on the parameter connection and writes the result to the result
 * connection. A PVector3 is normalized directly. A string is first turned into a vector by
 * PVector3.particular.Change, with null passed for all three components.
 */
using System;
using Ixtarex.Sequences;
using Ixtarex.Engine;

namespace Ixtarex.Sequences
{
	[SequenceBlock("Normalize Vector3", "Action/Vector3 Operations")]
	internal class NormalizeVector3Block : ActionBlock
	{
		#region Members

		Connection inConnection = null;
		Connection outConnection = null;
		Connection parameterConnection = null;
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

		public NormalizeVector3Block()
		{	
		}
		#endregion

		#region Methods

		public override void Run(Connection input, IScriptContext context, RunResult result)
		{
			object parameter = parameterConnection.Value;
			PVector3 vector = null;
			
			// A null parameter, or one that is not exactly a PVector3 or a string, leaves the
			// result output untouched.
			if (parameter == null)
			{
				return;
			}

			if (parameter.GetType() == typeof(PVector3))
			{
			    vector = (PVector3)parameter;
			    resultConnection.Value = vector.Normalize();
			}
			else if (parameter.GetType() == typeof(string))
			{
			    vector = PVector3.particular.Change((string)parameter, null, null, null);
			    resultConnection.Value = vector.Normalize();
			}
		}
		#endregion

	}

			
		
}
