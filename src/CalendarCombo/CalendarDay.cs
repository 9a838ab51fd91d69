using System;
using System.Drawing;

namespace Janus.Windows.CalendarCombo
{
    internal class CalendarDay
    {   
        /// <summary>
        /// Current date this portion contains 
        /// </summary>
        private DateTime dateValue;
        /// <summary>
        /// Highlight this portion.
        /// </summary>
        private bool highlight;
        /// <summary>
        /// In the aspect of TexBoxes... 
        /// Is this portion in Focus.
        /// </summary>
        private bool focused;
        /// <summary>
        /// Rectangle of the portion.
        /// </summary>
        private Rectangle bounds;
        /// <summary>
        /// Current Text
        /// </summary>
        private string text;
        /// <summary>
        /// Flag to determine if the portion should be drawn.
        /// </summary>
        private bool draw = true;
        /// <summary>
        /// Determines if the portion is valid.
        /// </summary>
        private bool valid;
        /// <summary>
        /// Determines if the portion has been updated
        /// </summary>
        private bool isUpdated;

        internal CalendarDay()
        {
        }

        /// <summary>
        /// Current date.
        /// </summary>
        internal DateTime Value
        {
            get
            {
                return dateValue;
            }
            set
            {
                dateValue = value;
            }
        }

        /// <summary>
        /// Highlight this portion.
        /// </summary>
        internal bool Highlight
        {
            get
            {
                return highlight;
            }
            set
            {
                highlight = value;
            }
        }

        /// <summary>
        /// Draw this portion.
        /// </summary>
        internal bool Draw
        {
            get
            {
                return draw;
            }
            set
            {
                draw = value;
            }
        }

        /// <summary>
        /// In the aspect of TexBoxes... 
        /// Is this portion in Focus.
        /// </summary>
        internal bool Focused
        {
            get
            {
                return focused;
            }
            set
            {
                focused = value;
            }
        }

        /// <summary>
        /// Rectangle of the portion
        /// </summary>
        internal Rectangle Bounds
        {
            get
            {
                return bounds;
            }
            set
            {
                bounds = value;
            }
        }

        /// <summary>
        /// Current Text
        /// </summary>
        internal string Text
        {
            get
            {
                return text;
            }
            set
            {
                text = value;
            }
        }

        /// <summary>
        /// Determines if this portion is valid.
        /// </summary>
        internal bool ValueIsValid
        {
            get
            {
                return valid;
            }
            set
            {
                valid = value;
            }
        }

        /// <summary>
        /// Determines if the portion has been updated.
        /// </summary>
        internal bool IsUpdated
        {
            get
            {
                return isUpdated;
            }
            set
            {
                isUpdated = value;
            }
        }
    }
}
