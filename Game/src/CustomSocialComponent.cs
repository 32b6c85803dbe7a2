using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Game;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

[global::Ixtarex.Engine.ComponentAttribute("Meta/Social", false)]
public class CustomSocialComponent : SocialComponent, IFastAccess
{
	[MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public CustomSocialComponent()
	{
	}

	/// <summary>
	/// The social profile of the player with that fed id (an account in conflict, as the settings show
	/// it), read from the social profile service; the call waits for the service's answer. No match
	/// leaves ProfileInfo null.
	/// </summary>
	public GameSocialComponent.ProfileInfoResponse GetProfileInfo(string fedId)
	{
		string matcher = "{ 'FedId' : " + JsonConvert.ToString(fedId ?? string.Empty, '\'') + " }";
		JArray profiles = Task.Run(() => Session.GetService<SocialProfileService>().SearchProfilesAsync(matcher, 1, null)).GetAwaiter().GetResult();
		return new GameSocialComponent.ProfileInfoResponse { ProfileInfo = profiles.Count > 0 ? profiles[0].ToObject<ExtraSocialData>() : null };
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
