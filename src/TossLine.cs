using UnityEngine;
using Vectrosity;

namespace lanvarex
{
    /// <summary>
    /// Aiming line from the bag to the finger, coloured white when too short, green when in range
    /// and red when too long.
    /// </summary>
    public class TossLine
    {
        // Minimum distance for a valid throw, in pixels
        public float MinDistance { get; set; }

        // Maximum distance for a valid throw, in pixels
        public float MaxDistance { get; set; }

        private VectorLine line;

        // The fixed line drawn at the start of a drag
        private VectorLine dragLine;

        // Colors for the throw line
        private Color VALID_DISTANCE_COLOR = Color.green;
        private Color TOO_LARGE_COLOR = Color.red;
        private Color TOO_SMALL_COLOR = Color.white;

        private const float NO_DPI_LINE_WIDTH = 7f;
        private const float LINE_WIDTH_DPI_MULTIPLIER = 0.025f;

        // Get the horizontal distance between the end points of the line
        public float LineX
        {
            get
            {
                // Positive when the finger is to the right of the launch point.
                return line.points2[1].x - line.points2[0].x;
            }
        }

        // Get the length of the line. This will be unbounded (can
        // span the entire screen).
        public float Length
        {
            get
            {
                return line.GetLength();
            }
        }

        // Draw the throw line where the user's finger is located and
        // return its length.
        public float OnTouch(Vector2 touchPosition)
        {
            Vector2 touchDown = line.points2[0];
            // The line is hidden while the finger is below the launch point, since only upward
            // drags are drawn.
            if ((touchDown.y - touchPosition.y) > 0)
            {
                line.active = false;
            }
            else
            {
                line.active = true;
            }

            // Update the line using the newly updated point
            line.points2[1] = touchPosition;
            // Distances are recomputed after moving the end point, before GetLength is read.
            line.SetDistances();

            // Change the line color depending upon whether the touch position
            // is within the valid range
            float lineLength = line.GetLength();

            // Both bounds count as in range; with MinDistance above MaxDistance no length would be
            // green.
            if (lineLength >= this.MinDistance && lineLength <= this.MaxDistance)
            {
                // Within valid range, green
                line.SetColor(VALID_DISTANCE_COLOR);
            }
            else if (lineLength > this.MaxDistance)
            {
                // Too large, red
                line.SetColor(TOO_LARGE_COLOR);
            }
            else if (lineLength < this.MinDistance)
            {
                // Too small, white
                line.SetColor(TOO_SMALL_COLOR);
            }

            // Apply the chages to the line
            line.Draw();

            return lineLength;
        }

        // Create a new line from the position that the bag is being launched
        // from to the location of the touch position.
        public void CreateLine(Vector2 objectPosition, Vector2 touchPosition)
        {
            line = VectorLine.SetLine(Color.white, new Vector2[] {
                objectPosition, touchPosition
            });

            // Screen.dpi is 0 when the device does not report it, so a fixed width is used then.
            if (Screen.dpi == 0)
            {
                line.lineWidth = NO_DPI_LINE_WIDTH;
            }
            else
            {
                // Width follows screen density: at 320 dpi the line is 8 px wide.
                line.lineWidth = Screen.dpi * LINE_WIDTH_DPI_MULTIPLIER;
            }

            Vector2 touchDown = line.points2[0];
            if ((touchDown.y - line.points2[1].y) > 0)
            {
                line.active = false;
            }
            else
            {
                line.active = true;
            }
        }

        /// <summary>
        /// Clears the aiming line, then draws a separate line that is not kept in the line field;
        /// the next Reset removes it too.
        /// </summary>
        public void OnDraggingStart()
        {
            Reset();

            dragLine = VectorLine.SetLine(TOO_SMALL_COLOR, new Vector2[] {
                new Vector2(0f, 0f), new Vector2(200, 200)
            });
        }

        // Destroy the VectorLine object
        public void Reset()
        {
            // Destroy with ref also sets the field to null, so Exists reports false afterwards.
            if (line != null)
            {
                VectorLine.Destroy(ref line);
            }
            VectorLine.Destroy(ref dragLine);
        }

        // Returns true if there is a valid VectorLine, indicating that
        // there is a line being drawn on the screen.
        public bool Exists()
        {
            return !(line == null);
        }

        // Return true if the line is drawn vertically upwards
        public bool ValidY(Vector2 touchPosition)
        {
            // True when the finger is below the launch point, which is the case where OnTouch
            // hides the line.
            return (line.points2[0].y - touchPosition.y) > 0;
        }
    }
}
