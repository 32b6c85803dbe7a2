/*
 * T_GameMode tracking enum, declared with no members; its default is 0.
 */
namespace Game.Tracking
{
	public enum T_GameMode
	{
	}
}
