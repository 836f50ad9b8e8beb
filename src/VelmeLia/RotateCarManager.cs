/*
 * Acts as a scene-wide singleton for four rotating cars. On wake it records each car's starting
 * local position so ResetBaseCarPosition can restore it, and it passes angle, enable and rotation
 * settings on to every car.
 */
using UnityEngine;

namespace VelmeLia
{
	public class RotateCarManager : SceneBehaviour
	{
		public static RotateCarManager Instance = null;

		public RotateCar[] cars = new RotateCar[4];
		public GameObject[] keyLaunchers = new GameObject[4];
		public GameObject[] launchEffects = new GameObject[4];
		public GameObject[] carLockedSprites = new GameObject[4];

		private Vector3[] baseCarPositions = new Vector3[4];

		protected override void Awake()
		{
			// A second instance destroys its own object and skips base.Awake, so Instance keeps
			// pointing at the first one.
			if (Instance != null)
			{
				Debug.LogError("Another instance of RotateCarManager is being created. Destroying it now!");
				DestroyImmediate(gameObject);
				return;
			}
			
			Instance = this;

			for (int i = 0; i < cars.Length; i++)
			{
				baseCarPositions[i] = cars[i].transform.localPosition;
				launchEffects[i].SetActive(false);
			}

			base.Awake();
		}

		public void SetCarAngle(float angle)
		{
			foreach(RotateCar car in cars)
				car.SetAngle(angle);
		}

		public void EnableCar(bool[] enable)
		{
			// The enable array needs at least as many entries as cars, or indexing throws; the
			// same holds for rotate below.
			for (int i = 0; i < cars.Length; i++)
				cars[i].Enable(enable[i]);
		}

		public void Enable(bool enable)
		{
			gameObject.SetActive(enable);
		}

		public void EnableRotations(bool[] rotate)
		{
			for (int i = 0; i < cars.Length; i++)
				cars[i].RotateActive = rotate[i];
		}

		public void ResetBaseCarPosition(int carIndex)
		{
			cars[carIndex].transform.localPosition = baseCarPositions[carIndex];
		}
	}
}
