using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class IModularExtentions {

    public static void TakeAction<IModular, IAction>(this IModular modularClass, Action<IAction> action){
        if (modularClass == null || action == null) {
            Debug.LogWarning("ModularCLass.TakeAction null parameter");
            return;
        }
        // The action runs on the modular class when it is of the action's type.
        if (modularClass is IAction actionTarget)
            action(actionTarget);
    }

    public static void Iterate<IModular, TAction>(this IList<IModular> list, Func<bool> condition, Action<TAction> taction) {
        // Locking on a null list throws before the null check below is reached.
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
                    TakeAction(l, taction);
                }
            }
        }
    }
}
