namespace UserInterface
{
	public static partial class Utils
	{
		/// <summary>
		/// The contexts a member with one implementation a context belongs to.
		/// </summary>
		public enum ApplicationContext
		{
			PlatformContext,
		}
	}
}
