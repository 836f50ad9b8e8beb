namespace VelmeLia
{
	using UnityEngine;

	public static class SocialManager
	{
		public enum Achievement
		{
			Primer,
			RainbowRoad,
			Perfectionist
		}

		/// <summary>Reports the achievement, by its name, as fully earned.</summary>
		public static void AwardAchievement(Achievement achievement)
		{
			Social.ReportProgress(achievement.ToString(), 100.0, success => { });
		}
	}
}
