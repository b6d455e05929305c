/*
 * String-to-enum conversions and helpers that map Direction to Orientation, a unit Vector2, an
 * inverse, and back from a signed delta.
 */
using System.Linq;
using Template.Helpers;
using UnityEngine;

namespace Template.Helpers {


    public static class EnumExtensions
    {


        public static T ToEnum<T>(this string value)
        {
            // The parse is case-sensitive, since ignoreCase is false, and throws ArgumentException
            // when the text matches no member.
            return (T)System.Enum.Parse(typeof(T), value, false);
        }


        public static bool CheckEnum<T>(this string txt, params T[] values)
        {
            // Parses first, so text that isn't a member throws rather than returning false.
            return values.Contains(txt.ToEnum<T>());
        }


        public static bool IsEnum<T>(this string txt)
        {
            // Only exact, case-sensitive names count, so numeric text such as "1" gives false even
            // though Enum.Parse would accept it.
            string[] values = System.Enum.GetNames(typeof(T));
            return values.ToList().Contains(txt);
        }


        public static Orientation ToOrientation(this Direction direction)
        {
            switch (direction)
            {
                case Direction.right:
                case Direction.left:
                    return Orientation.horizontal;
                case Direction.up:
                case Direction.down:
                    return Orientation.vertical;
            }
            // Directions other than the four listed, such as none, map to Orientation.none.
            return Orientation.none;
        }

        public static Vector2 ToVector2(this Direction direction)
        {
            switch (direction)
            {
                case Direction.right:
                    return Vector2.right;
                case Direction.left:
                    return Vector2.left;
                case Direction.down:
                    return Vector2.down;
                case Direction.up:
                    return Vector2.up;
            }
            // Directions other than the four listed give Vector2.zero.
            return Vector2.zero;
        }

        public static Direction DirectionFromDelta(this Orientation orientation, float delta)
        {
            // Any orientation other than horizontal maps to up or down, e.g. vertical with -2.5
            // gives down.
            if (delta > 0)
            {
                return orientation == Orientation.horizontal ? Direction.right : Direction.up;
            }
            if (delta < 0)
            {
                return orientation == Orientation.horizontal ? Direction.left : Direction.down;
            }
            // A zero delta has no direction.
            return Direction.none;
        }

        public static Direction Invert(this Direction direction)
        {
            switch (direction)
            {
                case Direction.right: return Direction.left;

                case Direction.left: return Direction.right;

                case Direction.down: return Direction.up;

                case Direction.up: return Direction.down;
            }
            // Directions other than the four listed invert to none.
            return Direction.none;
        }
    }

}
