namespace UserInterface.Controls.StarComponent
{
	/// <summary>
	/// The half of LinearStarComponent that lays its stars out.
	/// </summary>
	public partial class LinearStarComponent
	{
		/// <summary>
		/// Puts the stars in a row, Distance apart.
		/// </summary>
		private void UpdateXPos()
		{
			for (int i = 0; i < _starList.Count; i++)
			{
				_starList[i].X = i * _distance;
			}
		}
	}
}
