/*
 * Checks that each effect outlasts 0.9 seconds, then after 1.2 seconds in all has either
 * deactivated itself or been destroyed.
 */
namespace VelmeLia.Tests
{
	using UnityEngine;
	using Xunit;

	public class EffectTests : GameTest
	{
		[Fact]
		public void EffectsDeactivateOrDestroyThemselvesOnceTheirParticlesOrTimerRunOut()
		{
			GameObject kept = new GameObject("kept"), particles = new GameObject("particles"), timed = new GameObject("timed");
			kept.AddComponent<CFX_AutoDestructShuriken>().OnlyDeactivate = true;
			particles.AddComponent<CFX_AutoDestructShuriken>();
			timed.AddComponent<DestroySelf>().Timer = 1;
			Engine.Run(0.9f);
			Assert.True(kept.activeSelf && particles && timed);
			Engine.Run(0.3f);
			Assert.False(kept.activeSelf || particles || timed);
			// The object set to only deactivate is switched off but still alive, unlike the other
			// two.
			Assert.True(kept);
		}
	}
}
