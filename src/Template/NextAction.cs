/*
 * Holds one bool callback with the value to pass it, so a caller can store an action now and run
 * it later through InvokeAction, which does nothing when no action is set.
 */
using System;


namespace Template
{
    public class NextAction
    {
        public NextAction()
        {
        //empty constructor for serialization
        }

        public NextAction (Action<bool> action, bool value)
        {
            ClearActions();
            actionBool += action;
            boolValue = value;
        }

        public Action<bool> actionBool;
        public bool boolValue;

        public void ClearActions()
        {
            actionBool = null;
        }

        public void InvokeAction()
        {
            if (actionBool != null)
            {
                actionBool(boolValue);
            }
        }
    }
}
