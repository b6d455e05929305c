/*
 * Contract for one scene state: entered with optional arguments, ticked per frame and per fixed
 * step, fed named events with loose value arrays, and asked before and during exit to another
 * state type.
 */
using System.Collections.Generic;
using UnityEngine;
using Template.Helpers;

namespace Template.PelroNor
{
    public interface ISceneState
    {
        void OnStateEnter();
        void SetStateArguments(List<object> arguments);
        void Update();
        void FixedUpdate();
        void GenericEvent(string eventDescription, params object[] values);
        void PlayerEvent(string eventDescription, params object[] values);
        void StateExitAttempt(SceneStateType newStateType);
        void OnStateExit(SceneStateType newStateType);
    }



}
