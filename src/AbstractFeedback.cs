/*
 * Base for feedback components that fill themselves from a server event and return themselves.
 */
using UnityEngine;
using drataVio.core.serverEvent;

public abstract class AbstractFeedback : MonoBehaviour
{
	public abstract AbstractFeedback InitFromEvent(IServerEvent e);
}
