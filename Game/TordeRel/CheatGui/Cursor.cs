using UnityEngine;

namespace TordeRel.CheatGui
{
    /// <summary>
    /// The place of the next line in the cheat GUI: each allocation takes the full width and moves
    /// the cursor down by its height.
    /// </summary>
    public struct Cursor
    {
        private Rect area;

        public Cursor(Rect area)
        {
            this.area = area;
        }

        public Rect Allocate(float height)
        {
            var rect = new Rect(area.x, area.y, area.width, height);
            area.y += height;
            return rect;
        }
    }
}
