/*
 * Holds every scene state handler and keeps one of them current. ChangeState tells the old handler
 * it is exiting, records the previous type, looks up the handler whose registered type matches,
 * optionally passes it arguments, and enters it. Zenject supplies the handlers through Construct,
 * and Initialize starts the machine in the init state. After that, Tick, FixedTick and the two
 * event methods forward to whichever handler is current.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Template.Helpers;
using Zenject;

namespace Template.PelroNor
{
    #region Scene Setup - class SceneStateManager : ISceneManager
    public class SceneStateManager : ISceneManager, ITickable, IFixedTickable, IInitializable
    {
        [Serializable]
        public class Settings
        {
            public bool debugOn;
        }
        
        /// <summary>
        /// Assigning this runs a full transition through ChangeState rather than only storing the
        /// value.
        /// </summary>
        public SceneStateType CurrentState
        {
            get { return currentState;}
            set { ChangeState(value);}
        }

        public SceneStateType PrevState
        {
            get { return prevState;}
            set { ChangeState(value);}
        }
        
        private SceneStateType currentState = SceneStateType.none;
        private SceneStateType prevState = SceneStateType.none;
        public Settings settings;
        
        /// <summary>
        /// Filled once in Construct; ChangeState picks the first entry whose registered type
        /// matches, so with duplicate types the earlier entry in this list wins.
        /// </summary>
        private List<SceneStateAny> sceneStates;
        private SceneStateAny currentStateHandler;
        
        [Inject]
        public void Construct(Settings settings, SceneStateInit initScene, SceneStateLogin loginScene, 
            SceneStateMenu menuScene, 
            SceneStateLevelSelection levelSelectionScene, SceneStatePlay playScene, SceneStateOptions optionsScene,
            SceneStateResults resultsScene)
        {
            this.settings = settings;
            sceneStates = new List<SceneStateAny>
            {
                initScene,
                loginScene,
                menuScene,
                levelSelectionScene,
                playScene, 
                optionsScene,
                resultsScene
            };
        }

        public void Initialize()
        {
            CurrentState = SceneStateType.init;
        }

        public void Tick()
        {
            // The null-conditional calls make these forwards do nothing before Initialize has
            // selected a handler.
            currentStateHandler?.Update();
        }

        public void FixedTick()
        {
            currentStateHandler?.FixedUpdate();
        }
        
        public void StateExitAttempt(SceneStateType newState)
        {
            currentStateHandler?.StateExitAttempt(newState);
        }
        
        public void ChangeState(SceneStateType newState, List<object> newStateArguments = null)
        {
            Debug.Log("Change SceneState to: " + newState);
            
            // The outgoing handler is told the destination first, which lets a state such as play
            // decide what to hide.
            currentStateHandler?.OnStateExit(newState);
            prevState = currentState;
            currentState = newState;

            currentStateHandler = sceneStates.FirstOrDefault(state => state.ReturnSceneStateType() == newState);

            // Arguments are handed over before OnStateEnter, so the entering state can use them.
            if (newStateArguments != null)
                currentStateHandler.SetStateArguments(newStateArguments);

            currentStateHandler.OnStateEnter();
        }
        
        public void GenericEvent(string description, params object[] values)
        {
            currentStateHandler?.GenericEvent(description, values);
        }
        
        public void PlayerEvent(string description, params object[] values)
        {
            currentStateHandler?.PlayerEvent(description, values);
        }
    }
    #endregion
}
