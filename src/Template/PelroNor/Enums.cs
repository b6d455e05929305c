/*
 * Shared state values for game status and result, unit progress, scene states and memory-card
 * buttons.
 */
using UnityEngine;

namespace Template.PelroNor
{
    public enum GameStatus { incomplete, completed };
    public enum GameResult { pass, fail };

    public enum UnitStatus { locked, unlock, incomplete, completed, completedPerfect };
    public enum SceneStateType { init, login, menu, levelSelection, play, options, results, collection, none };

    public enum MemoryButtonState { closed, open, correct, wrong };

}
