using System;
using UnityEngine;

namespace lanvarex {
    /// <summary>
    /// Base for managers that are driven by enum actions. Each subclass reports the enum type it
    /// handles and casts the action object back to that type.
    /// </summary>
    public abstract class ManagerBase : MonoBehaviour {
        /// <summary>
        /// The enum type of the actions this manager handles.
        /// </summary>
        public abstract Type GetActionType();

        /// <summary>
        /// Performs an action without additional parameters.
        /// </summary>
        /// <param name="action">Action.</param>
        public void PerformAction (object action)
        {
            // A null parameter container is passed on, so an override must cope with null
            // parameters.
            PerformAction(action, null);
        }

        /// <summary>
        /// Performs an action with optional parameters.
        /// Managers override this to handle their own actions.
        /// </summary>
        public virtual void PerformAction (object action, ActionParamsBase p)
        {
        }
    }

    /// <summary>
    /// This is the parameter container for the manager base
    /// action.
    /// </summary>
    public abstract class ActionParamsBase {}

}
