/*
 * Runs a transition from an origin view state to a target and returns an RSG promise for it.
 */
using RSG;

namespace scene.transitions {
	public interface ITransition {
		IPromise Run(IViewState origin, IViewState target);
	}
}
