/*
 * Mirrors an object's local position on one axis around its parent's origin, always starting from
 * the position cached in Awake. SetFlip2D stores the requested state and orientation, then
 * recomputes the position from that cache, so repeated calls never add up. Because Awake provides
 * the cache, SetFlip2D must run after Awake.
 */
using UnityEngine;

namespace Template.Helpers
{
    /// <summary>
    ///     Flips the position by the localPosition direction vector. 
    /// </summary>
    public class FlipLocalPosition : MonoBehaviour // Hack, bug of mirror components
    {
        public bool                 flip;
        public Orientation          orientation;

        // Cache      
        Vector3                     startingLocalPosition;

        /// <summary>
        /// Base for every flip. Until Awake runs, the cache is the zero vector.
        /// </summary>
        void Awake()
        {
            startingLocalPosition                   = transform.localPosition;
        }

        public void SetFlip2D(bool enable, Orientation orientation)
        {
            flip                                    = enable;
            this.orientation                        = orientation;

            // Worked example: with a start of (2, 3, 0), vertical gives (2, -3, 0) and horizontal
            // gives (-2, 3, 0). When flip is false, or the orientation is any other value, the
            // cached start is restored.
            transform.localPosition                 = flip == false ? startingLocalPosition :
                                                        orientation == Orientation.vertical ?
                                                            new Vector3(startingLocalPosition.x, -startingLocalPosition.y, startingLocalPosition.z) :
                                                        orientation == Orientation.horizontal ?
                                                            new Vector3(-startingLocalPosition.x, startingLocalPosition.y, startingLocalPosition.z) :
                                                            startingLocalPosition;
        }
    }
}
