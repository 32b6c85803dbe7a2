namespace Ixtarex.Engine
{
	using System;
	using Ixtarex.Sequences;
	using Ixtarex.Templates;
	using Ixtarex.Util;
	using Ixtarex.Logs;

	/// <summary>
	/// <para>Baseclass for animator components</para>
	/// </summary>
	[ScriptableAttribute]
	[ComponentAttribute("Graphics/BaseAnimator", true)]
	public partial class BaseAnimatorComponent : Component, IDisposable, INativeReference
	{
	}
}
