#if FAST_ACCESS_MODE_TOKEN

namespace Ixtarex.Engine
{
	using Ixtarex.Aspects;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	
	public partial class GameSettingsComponent : IFastAccess
	{
		private static Dictionary<FastTokenKey, int> __FastAccessMap;
		
		void IFastAccess.SetFastValue(System.Int32 token, System.Int32 level, System.Object value)
		{
			switch (token)
			{
				case -134602792:
					{
						var oldValue = this.framerateLimit;
						this.framerateLimit = (System.Single)value;
						if (oldValue != this.framerateLimit)
						{
							this.FrameRateLimitChanged();
						}
						break;
					}
				case -134602791:
					{
						var oldValue = this.loadingFramerateLimit;
						this.loadingFramerateLimit = (System.Single)value;
						if (oldValue != this.loadingFramerateLimit)
						{
							this.LoadingFrameRateLimitChanged();
						}
						break;
					}
				case -134602790:
					{
						var oldValue = this.headlessFramerateLimit;
						this.headlessFramerateLimit = (System.Single)value;
						if (oldValue != this.headlessFramerateLimit)
						{
							this.HeadlessFrameRateLimitChanged();
						}
						break;
					}
				case -134602627:
					this.creditsIgnoreList = (System.Collections.Generic.List<System.String>)value;
					break;
				case -134602682:
					this.localizationLanguages = (System.Collections.Generic.List<System.String>)value;
					break;
				case -134602681:
					this.localizationDefaultLanguage = (System.String)value;
					break;
				case -134602746:
					this.fontMetrics = (System.Object)value;
					break;
				case -134602745:
					this.fontLanguageMappings = (System.Collections.Generic.Dictionary<System.String, System.Collections.Generic.Dictionary<System.String, System.String>>)value;
					break;
				case -134602707:
					this.leaderboardDisplayFullName = (System.Boolean)value;
					break;
				case -134602711:
					this.minimumDiskSpace = (System.Int32)value;
					break;
			}
		}
	}
}

#endif
