/*
 * Extension methods that run a typed action on objects that turn out to be of the action's type.
 * Iterate walks a list under a lock, skips null items with a warning and calls TakeAction for each
 * item while the condition holds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class IModularExtentions {

    public static void TakeAction<TModular, TAction>(this TModular modularClass, Action<TAction> action){
        if (modularClass == null || action == null) {
            Debug.LogWarning("ModularCLass.TakeAction null parameter");
            return;
        }
        // The action runs on the modular class when it is of the action's type.
        if (modularClass is TAction actionTarget)
            action(actionTarget);
    }

    /// <summary>
    /// The condition takes no item and is evaluated again before each non-null item. Items that are
    /// not of type TAction are passed over without notice.
    /// </summary>
    public static void Iterate<TModular, TAction>(this IList<TModular> list, Func<bool> condition, Action<TAction> action) {
        lock (list) {
            if (list == null) {
                Debug.LogWarning("null list");
                return;
            }
            foreach (var l in list) {
                if (l == null) {
                    Debug.LogWarning("null item for list: " + list);
                }
                else if (condition()) {
                    TakeAction(l, action);
                }
            }
        }
    }
}
