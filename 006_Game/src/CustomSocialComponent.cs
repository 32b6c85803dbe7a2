using Ixtarex.Aspects;
using Ixtarex.Engine;
using System.Runtime.CompilerServices;

[global::Ixtarex.Engine.ComponentAttribute("Meta/Social", false)]
public class CustomSocialComponent : SocialComponent, IFastAccess
{
	[MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public CustomSocialComponent()
	{
	}

	/// <summary>
	/// As an explicit interface implementation, this is reachable only through an IFastAccess
	/// reference, not through CustomSocialComponent itself.
	/// </summary>
	[MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	void IFastAccess.SetFastValue(int token, int level, object value)
	{
	}
}
