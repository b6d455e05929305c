using UnityEngine;
using Zenject;

namespace Template.PelroNor
{
    /// <summary>The home slot of a drag item: the place it returns to when a drop is refused.</summary>
    public class DragPoint : MonoBehaviour
    {
        public GameObject child;

        public void SetChild(GameObject child)
        {
            this.child = child;
        }

        public class Factory : PlaceholderFactory<DragPoint>
        {
        }
    }
}
