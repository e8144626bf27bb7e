/*
 * Declares SetState, which takes a GraphyManager.ModuleState and a silentUpdate flag.
 */
using UnityEngine;

namespace Tayx.Graphy.UI
{
	public interface IModifiableState
	{
		void SetState (GraphyManager.ModuleState newState, bool silentUpdate);
	}
}
