/*
 * Tracks the current GameState and drives Unity's global Time.timeScale from it, so code calling
 * InGame or Paused sees the same state that time runs under.
 */
using UnityEngine;
using Zenject;

namespace Template.Helpers
{
    public class StateManager
    {
        public float baseTimeScale = 1;
        public bool debugOn = true;

        public GameState gameState;

        [Inject]
        public void Construct()
        {
            Time.timeScale = baseTimeScale;
        }

        public void SwitchState(GameState gameState)
        {
            this.gameState = gameState;
            if (debugOn) Debug.Log("Switch GameState to: " + gameState);
            // Pausing sets scale 0, which halts scaled-time waits and physics; every other state
            // restores baseTimeScale.
            Time.timeScale = gameState == GameState.paused ? 0 : baseTimeScale;
        }

        public bool InGame()
        {
            return gameState == GameState.inGame;
        }

        public bool Paused()
        {
            return gameState == GameState.paused;
        }
    }
}
