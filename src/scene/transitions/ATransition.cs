/*
 * Base transition that runs a subclass's DoRun and logs any rejection through Debug.LogError, so
 * callers get a promise whose errors are already handled.
 */
using RSG;
using UnityEngine;

namespace scene.transitions {
    public abstract class ATransition : ITransition {
        public IPromise Run(IViewState origin, IViewState target) {
            return DoRun(origin, target).Catch(Debug.LogError);
        }

        protected abstract IPromise DoRun(IViewState origin, IViewState target);
    }
}
