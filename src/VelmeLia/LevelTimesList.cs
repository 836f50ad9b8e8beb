namespace VelmeLia
{
	/// <summary>
	/// Medal limits "seconds:hundredths", four a level (Bronze, Silver, Gold, Platinum), 20 a world.
	/// </summary>
	[System.Serializable]
	public class LevelTimesList
	{
		public string[] medalTimes =
		{
			"40:00", "35:00", "30:00", "25:50", "45:00", "40:00", "35:00", "30:50", "50:00", "45:00", "40:00", "35:50", "55:00", "50:00", "45:00", "40:50", "60:00", "55:00", "50:00", "45:50",
			"50:00", "45:00", "40:00", "35:50", "55:00", "50:00", "45:00", "40:50", "60:00", "55:00", "50:00", "45:50", "65:00", "60:00", "55:00", "50:50", "70:00", "65:00", "60:00", "55:50",
			"60:00", "55:00", "50:00", "45:50", "65:00", "60:00", "55:00", "50:50", "70:00", "65:00", "60:00", "55:50", "75:00", "70:00", "65:00", "60:50", "80:00", "75:00", "70:00", "65:50",
			"70:00", "65:00", "60:00", "55:50", "75:00", "70:00", "65:00", "60:50", "80:00", "75:00", "70:00", "65:50", "85:00", "80:00", "75:00", "70:50", "90:00", "85:00", "80:00", "75:50"
		};

		/// <summary>A medal's limit in milliseconds, read as LevelSelectMenu.SetMedal reads it.</summary>
		internal int MedalTime(int world, int level, DataWrapper.Medal medal)
		{
			string[] t = medalTimes[world * 20 + level * 4 + (int)medal - 1].Split(':');
			return int.Parse(t[0]) * 1000 + int.Parse(t[1]) * 10;
		}
	}
}
