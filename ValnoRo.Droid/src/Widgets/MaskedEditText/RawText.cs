using System;

namespace ValnoRo.Droid.Widgets.MaskedEditText
{
    /// <summary>
    /// The characters typed into the input slots of a MaskedEditText, without the mask's literals.
    /// </summary>
    public class RawText
    {
        private string _text = string.Empty;

        /// <summary>
        /// Removes the raw characters from range.Start up to (not including) range.End.
        /// </summary>
        public void SubtractFromString(Range range)
        {
            var firstPart = string.Empty;
            var lastPart = string.Empty;

            if (range.Start > 0 && range.Start <= _text.Length)
                firstPart = _text.Substring(0, range.Start);

            if (range.End >= 0 && range.End < _text.Length)
                lastPart = _text.Substring(range.End);

            _text = firstPart + lastPart;
        }

        /// <summary>
        /// Inserts newString at start, cut so the text stays within maxLength. Returns how many
        /// characters were inserted.
        /// </summary>
        public int addToString(string newString, int start, int maxLength)
        {
            if (string.IsNullOrEmpty(newString))
                return 0;
            if (start < 0)
                throw new ArgumentException("Start position must be non-negative");
            if (start > _text.Length)
                throw new ArgumentException("Start position must be less than the actual text length");

            var count = newString.Length;
            var firstPart = _text.Substring(0, start);
            var lastPart = _text.Substring(start);

            if (_text.Length + newString.Length > maxLength)
            {
                count = maxLength - _text.Length;
                newString = newString.Substring(0, count);
            }

            _text = firstPart + newString + lastPart;
            return count;
        }

        public string GetText()
        {
            return _text;
        }

        public int Length()
        {
            return _text.Length;
        }

        public char CharAt(int position)
        {
            return _text[position];
        }
    }
}
