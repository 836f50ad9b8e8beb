// Stand-in for PlayMaker's state machine component: the scene sets the event it listens for and the
// message it sends to its own object when that event is broadcast.
using System.Linq;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
	public string eventName;
	public string message;

	public static void BroadcastEvent(string fsmEventName)
	{
		foreach (PlayMakerFSM fsm in Engine.All<PlayMakerFSM>().ToArray())
			if (fsm.eventName == fsmEventName)
				fsm.SendMessage(fsm.message);
	}
}
