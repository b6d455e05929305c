/*
 * Serializable min/max pairs for float and int ranges; nothing here checks that min stays at or
 * below max.
 */
using System;
using UnityEngine;

namespace Template.Helpers {

    [Serializable]
    public struct FloatMinMax {
        public float min;
        public float max;
    }

    [Serializable]
    public struct IntMinMax {
        public int min;
        public int max;
    }

}
