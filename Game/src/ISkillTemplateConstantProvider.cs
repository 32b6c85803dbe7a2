namespace Game
{
	/// <summary>
	/// Marks a skill part whose template properties are skill constants (the values a skill's
	/// description reads, kept in SkillData.TemplateConstants).
	/// </summary>
	public interface ISkillTemplateConstantProvider
	{
	}
}
