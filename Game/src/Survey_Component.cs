/*
 * Supports playtest surveys. UrlVariable names one GET parameter and says whether its value is
 * custom or the player's fed id. SurveyComponent, registered as the "Playtest/Survey" component,
 * holds the survey Url, those variables and whether to open the survey in the game. It reads
 * browser, authentication and profile components, and CustomVariable lets code supply values for
 * custom names.
 */
using Ixtarex.Engine;
using Ixtarex.Logs;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

using Ixtarex.Aspects;
using Ixtarex.Collections;
namespace Game
{
	/// <summary>
	/// One GET parameter of the survey link. Name is the parameter's name, and Type says whether
	/// its value is the player's fed id or comes from custom code.
	/// </summary>
	public class UrlVariable
	{
		public enum UrlVariableType
		{
			Custom,
			FedId,
		}
		public string Name
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { }
		}
		private string name;
		public UrlVariableType Type
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { }
		}
		private UrlVariableType type;
	}

	[ComponentAttribute("Playtest/Survey", false)]

	/**
	 * Opens a survey in a web browser with customizable GET parameters.
	 * 
	 * You can directly add custom UrlVariables using the editor, but if you
	 * want more complex behaviors, override the CustomVariable delegate.
	 * 
	 * "CustomVariable" MUST return null for unrecognized values.
	 * 
	 */
	public class SurveyComponent : Ixtarex.Engine.Component, Ixtarex.Aspects.IFastAccess
	{
		/// <summary>
		/// Base address of the survey, to which the UrlVariables are added as GET parameters.
		/// </summary>
		public string Url
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { }
		}
		private string url;
		[System.ComponentModel.Description("Custom GET variables sent to the survey. See https://help.surveymonkey.com/articles/en_US/kb/What-are-custom-variables-and-how-do-I-use-them")]
		public List<UrlVariable> UrlVariables
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { }
		}
		private System.Collections.Generic.List<UrlVariable> urlVariables;
		public bool OpenInGame
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { }
		}
		private bool openInGame;
		public BrowserComponent BrowserComponent
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get;
		}
		public AuthenticationComponent AuthenticationComponent
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get;
		}
		public PlayerProfileComponent ProfileComponent
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get;
		}
		public System.Func<System.String,System.String> CustomVariable;
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public override void OnPostStart()
		{
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public void OpenSurvey(bool displayUrl = false)
		{
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
		static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
	}
}
