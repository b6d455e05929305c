using System;

namespace Template.Helpers {
    public interface IAction {
        void Report();
    }

    public interface IItem {
        string ReturnDescription();
    }

    /// <summary>
    /// The type parameter can be any type and is not constrained to IAction.
    /// </summary>
    public interface IModular<TAction> {
        void TakeAction(Action<TAction> action);
    }

    public interface IReturnCommunication {
        void StringJsonResult(string stringJson);
        void WebCallResult(WebCallResult webCallResult);
        void PingResult(PingResult pingResult);
    }

    public interface ISceneManager {
        /// <summary>
        /// Values are passed as loose objects, so each handler must know the count and types
        /// expected for a given description.
        /// </summary>
        void GenericEvent(string eventDescription, params object[] values);
        void PlayerEvent(string eventDescription, params object[] values);
    }

}
