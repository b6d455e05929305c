/*
 * Scrolls a set of row transforms in one direction and recycles each row that passes
 * disappearPoint. A recycled row is moved behind the rearmost row, so the rows form an endless
 * strip. Each step back uses the sprite size of the first SpriteRenderer or, failing that, the
 * first Image. With neither list filled, rows scroll but are never recycled.
 */
using System.Collections.Generic;
using System.Linq;
using MoreLinq;
using UnityEngine;
using UnityEngine.UI;

namespace Template.Helpers
{
    public class ScrollingBackground : MonoBehaviour
    {
        public bool             active;
        public Direction        direction;
        public List<Transform>  rows;
        public List<SpriteRenderer> spriteRenderers;
        public List<Image> images;
        public float            scrollingSpeed;
        public Transform        disappearPoint;
        public Transform        spawnPoint;
        /// <summary>
        /// Holds only the position computed for the current relocation.
        /// </summary>
        private Vector2   spawnPosition;

        private void Update() {
            if (active) {
                ScrollTransform(direction);
                CheckRelocation(direction);
            }
        }

        private void ScrollTransform(Direction direction) {
            foreach (var row in rows)
            {
                // Translate defaults to the row's own space, so a rotated row moves along its
                // rotated axes.
                row.transform.Translate(direction.ToVector2() * scrollingSpeed * Time.deltaTime);
            }
        }

        private void CheckRelocation(Direction direction) {
            foreach (var row in rows) {
                // The test compares local positions, so it is meaningful only when the rows and
                // disappearPoint share a parent.
                if ((direction == Direction.up && row.transform.localPosition.y > disappearPoint.localPosition.y) ||
                    (direction == Direction.down && row.transform.localPosition.y < disappearPoint.localPosition.y) ||
                    (direction == Direction.left && row.transform.localPosition.x < disappearPoint.localPosition.x) ||
                    (direction == Direction.right && row.transform.localPosition.x > disappearPoint.localPosition.x)) {
                    
                    // SpriteRenderers take precedence, and only the first entry's size is used, so
                    // every row is assumed to be that size. The return ends the check for all
                    // rows.
                    if (spriteRenderers.Any()) {
                        spawnPosition = ReturnSpawnPosition(ReturnLastRow(rows, direction), spriteRenderers[0], direction);
                    } else if (images.Any()) {
                        spawnPosition = ReturnSpawnPosition(ReturnLastRow(rows, direction), images[0], direction);
                    } else
                        return;

                    // Assigning a Vector2 sets the row's local z to 0.
                    row.transform.localPosition = spawnPosition;
                }
            }
        }

        /// <summary>
        /// Steps back from the last row along the scroll axis only, by the sprite's size on that
        /// axis, so the new row sits right behind the last row.
        /// </summary>
        private Vector2 ReturnSpawnPosition(Transform lastRow, SpriteRenderer spriteRenderer, Direction direction) {
            return new Vector2(direction == Direction.up || direction == Direction.down
                                   ? lastRow.localPosition.x
                                   : lastRow.localPosition.x - direction.ToVector2().x * spriteRenderer.sprite.bounds.size.x,
                               direction == Direction.left || direction == Direction.right
                                   ? lastRow.localPosition.y
                                   : lastRow.localPosition.y - direction.ToVector2().y * spriteRenderer.sprite.bounds.size.y);
        }
        
        /// <summary>
        /// Works as the SpriteRenderer overload, with the same caveat that sprite bounds are in
        /// sprite units, not the Image's rect size. Example: with a direction vector of (1, 0), a
        /// width of 10 and the last row at x −5, the new x is −15.
        /// </summary>
        private Vector2 ReturnSpawnPosition(Transform lastRow, Image image, Direction direction) {
            return new Vector2(direction == Direction.up || direction == Direction.down
                                   ? lastRow.localPosition.x
                                   : lastRow.localPosition.x - direction.ToVector2().x * image.sprite.bounds.size.x,
                               direction == Direction.left || direction == Direction.right
                                   ? lastRow.localPosition.y
                                   : lastRow.localPosition.y - direction.ToVector2().y * image.sprite.bounds.size.y);
        }

        /// <summary>
        /// The last row is the one furthest behind along the scroll direction, compared by world
        /// position. An unknown direction yields null.
        /// </summary>
        private Transform ReturnLastRow(List<Transform> rows, Direction direction) {
            switch (direction)
            {
                case Direction.right:
                    return rows.MinBy(row => row.transform.position.x);
                case Direction.left:
                    return rows.MaxBy(row => row.transform.position.x);
                case Direction.down:
                    return rows.MaxBy(row => row.transform.position.y);
                case Direction.up:
                    return rows.MinBy(row => row.transform.position.y);
                default: return null;
            }
        }
    }
}
