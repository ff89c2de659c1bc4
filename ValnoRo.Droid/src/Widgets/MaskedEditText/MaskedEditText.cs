/*
 * Edit view that keeps typed input apart from a fixed mask. In the mask string, each
 * charRepresentation character (default '#') is a slot for one typed character, and every other
 * character is shown as a literal. GeneratePositionArrays maps mask positions to slot indexes and
 * back, and the typed characters live in rawText. Each edit passes through the text-watcher
 * callbacks in order. BeforeTextChanged removes the raw characters under the replaced span,
 * OnTextChanged filters and inserts the new ones and picks the caret position, and
 * AfterTextChanged rebuilds the shown text from rawText and moves the caret. The editing flags
 * make each callback act once per edit and skip the edits the view makes to itself.
 */
using System;
using System.Linq;
using System.Text;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Text.Style;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Java.Lang;
using Object = Java.Lang.Object;
using String = System.String;

namespace ValnoRo.Droid.Widgets.MaskedEditText
{
    /// <summary>
    /// Registers the class with the Java side under this name, so layouts can refer to the view by
    /// it.
    /// </summary>
    [global::Android.Runtime.Register("thecube.MaskedEditText")]
    public class MaskedEditText : AppCompatEditText, ITextWatcher, TextView.IOnEditorActionListener, View.IOnFocusChangeListener
    {
        public const string SPACE = " ";

        #region Members

        private string _mask;
        private char charRepresentation = '#';

        /// <summary>
        /// When set, the hint stays visible in the empty slots while typing; otherwise the hint
        /// form is used only while nothing has been typed.
        /// </summary>
        private bool keepHint;

        /// <summary>
        /// Set in turn by BeforeTextChanged, OnTextChanged and AfterTextChanged, and all cleared at
        /// the end of AfterTextChanged. CleanUp sets all three while it writes the text, so none of
        /// the callbacks acts.
        /// </summary>
        private bool editingBefore;
        private bool editingOnChanged;
        private bool editingAfter;

        /// <summary>
        /// rawToMask maps each slot index to its mask position, and maskToRaw maps each mask
        /// position to its slot index, or -1 for a literal. For mask "(###) ###" they are
        /// [1,2,3,6,7,8] and [-1,0,1,2,-1,-1,3,4,5].
        /// </summary>
        private int[] rawToMask = new int[0];
        private RawText rawText = new RawText();
        private int[] maskToRaw = new int[0];
        /// <summary>
        /// Mask position where AfterTextChanged puts the caret after redrawing.
        /// </summary>
        private int selection;
        /// <summary>
        /// False while CleanUp rebuilds the mask; OnTextChanged moves the caret target only once
        /// this is true.
        /// </summary>
        private bool initialized;

        /// <summary>
        /// Set when an edit starts past the last slot, so OnTextChanged inserts nothing;
        /// AfterTextChanged clears it.
        /// </summary>
        private bool ignore;

        /// <summary>
        /// Number of slots, passed to rawText.addToString as the length limit.
        /// </summary>
        protected int maxRawLength;

        private int lastValidMaskPosition;

        private bool selectionChanged;

        private View.IOnFocusChangeListener focusChangeListener;

        /// <summary>
        /// Character filters applied by Clear; null means that list is not applied.
        /// </summary>
        private string allowedChars;
        private string deniedChars;

        public string Mask
        {
            get { return _mask; }
            // Assigning a mask runs CleanUp, which rebuilds the maps and starts over with empty
            // raw text.
            set { _mask = value; CleanUp(); }
        }

        #endregion

        protected MaskedEditText(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Init();
        }

        public MaskedEditText(Context context) : base(context)
        {
            Init();
        }


        /// <summary>
        /// Reads the mask, the filters, the slot character and keepHint from XML attributes before
        /// CleanUp, because CleanUp builds the maps from them.
        /// </summary>
        public MaskedEditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            rawToMask = new int[0];
            rawText = new RawText();
            maskToRaw = new int[0];
            Init();
            global::Android.Content.Res.TypedArray attributes = context.ObtainStyledAttributes(attrs, Resource.Styleable.MaskedEditText);
            _mask = attributes.GetString(Resource.Styleable.MaskedEditText_mask);
            allowedChars = attributes.GetString(Resource.Styleable.MaskedEditText_allowed_chars);
            deniedChars = attributes.GetString(Resource.Styleable.MaskedEditText_denied_chars);
            string charRepresentationString = attributes.GetString(Resource.Styleable.MaskedEditText_char_representation);

            if (charRepresentationString == null)
                this.charRepresentation = '#';
            else
                this.charRepresentation = charRepresentationString.ToList()[0];

            this.keepHint = attributes.GetBoolean(Resource.Styleable.MaskedEditText_keep_hint, false);
            CleanUp();
            SetOnEditorActionListener(this);

            // Hands the TypedArray back to the system once all values have been read.
            attributes.Recycle();
        }

        public MaskedEditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            rawToMask = new int[0];
            rawText = new RawText();
            maskToRaw = new int[0];
            Init();
            global::Android.Content.Res.TypedArray attributes = context.ObtainStyledAttributes(attrs, Resource.Styleable.MaskedEditText);
            _mask = attributes.GetString(Resource.Styleable.MaskedEditText_mask);
            allowedChars = attributes.GetString(Resource.Styleable.MaskedEditText_allowed_chars);
            deniedChars = attributes.GetString(Resource.Styleable.MaskedEditText_denied_chars);
            string charRepresentationString = attributes.GetString(Resource.Styleable.MaskedEditText_char_representation);

            if (charRepresentationString == null)
                this.charRepresentation = '#';
            else
                this.charRepresentation = charRepresentationString.ToList()[0];

            this.keepHint = attributes.GetBoolean(Resource.Styleable.MaskedEditText_keep_hint, false);
            CleanUp();
            SetOnEditorActionListener(this);

            attributes.Recycle();
        }

        #region Public methods

        public string GetRawText()
        {
            return rawText.GetText();
        }

        public void SetCharRepresentation(char charRepresentation)
        {
            this.charRepresentation = charRepresentation;
            CleanUp();
        }

        public char getCharRepresentation()
        {
            return this.charRepresentation;
        }

        #endregion
        private void GeneratePositionArrays()
        {
            // Sized for a mask made only of slots; only the first charIndex entries are filled,
            // and then copied into rawToMask.
            int[] slotPositions = new int[Mask.Length];
            maskToRaw = new int[Mask.Length];
            string charsInMaskAux = "";
            int charIndex = 0;

            for (int i = 0; i < Mask.Length; i++)
            {
                char currentChar = Mask.ToList()[i];
                if (currentChar == charRepresentation)
                {
                    slotPositions[charIndex] = i;
                    maskToRaw[i] = charIndex++;
                }
                else
                {
                    var currentCharString = Character.ToString(currentChar);
                    if (!charsInMaskAux.Contains(currentCharString))
                        charsInMaskAux += currentCharString;

                    maskToRaw[i] = -1;
                }
            }

            if (charsInMaskAux.IndexOf(' ') < 0)
                charsInMaskAux += (" ");

            char[] charsInMask = charsInMaskAux.ToCharArray();

            rawToMask = new int[charIndex];
            for (int i = 0; i < charIndex; i++)
                rawToMask[i] = slotPositions[i];
        }

        private void CleanUp()
        {
            if (Mask == null)
                return;
            initialized = false;
            GeneratePositionArrays();
            rawText = new RawText();
            // The caret starts at the first slot: position 1 for "(###) ###".
            selection = this.rawToMask[0];
            editingBefore = editingOnChanged = editingAfter = true;

            // With a hint and nothing typed, the whole mask is shown with the hint in the slots;
            // otherwise only the filled part is shown.
            if (HasHint() && rawText.Length() == 0)
            {
                TextFormatted = MakeMaskedTextWithHint();
            }
            else
            {
                Text = MakeMaskedText();
            }

            editingBefore = editingOnChanged = editingAfter = false;
            // For "(###) ###", PreviousValidPosition(8) is 8 and maskToRaw[8] is 5, so the limit
            // is 6.
            maxRawLength = maskToRaw[PreviousValidPosition(Mask.Length - 1)] + 1;

            lastValidMaskPosition = FindLastValidMaskPosition();
            initialized = true;
            // Listens to its own focus changes, so gaining focus moves the caret to the first
            // empty slot.
            OnFocusChangeListener = this;
        }

        private int FindLastValidMaskPosition()
        {
            for (int i = maskToRaw.Length - 1; i >= 0; i--)
            {
                if (maskToRaw[i] != -1)
                    return i;
            }

            throw new RuntimeException("Mask must contain at least one representation char");
        }

        private void Init()
        {
            this.AddTextChangedListener(this);
        }

		public void AfterTextChanged(IEditable s)
		{
            // Acts once per edit, after both earlier callbacks have run. Setting the text below
            // fires the watcher again, and the set flags make all three callbacks skip that pass.
            if (!this.editingAfter && editingBefore && editingOnChanged)
            {
                editingAfter = true;
                if (HasHint() && (keepHint || rawText.Length() == 0))
                {
                    TextFormatted = MakeMaskedTextWithHint();
                }
                else
                {
                    Text = MakeMaskedText();
                }
                selectionChanged = false;
                this.SetSelection(selection);
                editingBefore = editingOnChanged = editingAfter = false;
                ignore = false;
            }
        }
        /// <summary>
        /// Shows the text up to, not including, the first empty slot, so literals after a filled
        /// slot appear at once. With "(###) ###", raw "12" gives "(12", raw "123" gives "(123) ",
        /// and a full raw text gives the whole mask.
        /// </summary>
        private string MakeMaskedText()
        {
            if (Mask == null)
            {
                return string.Empty;
            }

            int maskedTextLength;
            if (rawText.Length() < rawToMask.Length)
            {
                maskedTextLength = rawToMask[rawText.Length()];
            }
            else
            {
                maskedTextLength = Mask.Length;
            }

            char[] maskedText = new char[maskedTextLength];
            for (int i = 0; i < maskedText.Length; i++)
            {
                int rawIndex = maskToRaw[i];
                if (rawIndex == -1)
                {
                    maskedText[i] = Mask.ToCharArray()[i];
                }
                else
                {
                    maskedText[i] = rawText.CharAt(rawIndex);
                }
            }

            return new string(maskedText);
        }

        /// <summary>
        /// Builds the full mask width. A filled slot shows its typed character, an empty slot shows
        /// the hint character with the same slot index, and literals come from the mask.
        /// </summary>
        private ICharSequence MakeMaskedTextWithHint()
        {
            SpannableStringBuilder maskedText = new SpannableStringBuilder();

            int rawIndex;
            int firstNonMaskCharacter = rawToMask[0];

            for (int i = 0; i < Mask.Length; i++)
            {
                rawIndex = maskToRaw[i];
                if (rawIndex != -1)
                {
                    if (rawIndex < rawText.Length())
                        maskedText.Append(rawText.CharAt(rawIndex));
                    else
                        maskedText.Append(Hint.ToCharArray()[maskToRaw[i]]);
                }
                else
                {
                    maskedText.Append(Mask.ToCharArray()[i]);
                }

                // With keepHint, greys every position from the first empty slot on; without it,
                // every position from the first slot on. With "(###) ###", raw "12" and keepHint,
                // positions 3 to 8 are grey.
                if ((keepHint && rawText.Length() < rawToMask.Length && i >= rawToMask[rawText.Length()]) || (!keepHint && i >= firstNonMaskCharacter))
                    maskedText.SetSpan(new ForegroundColorSpan(Color.LightGray), i, i + 1, 0);
            }

            return maskedText;
        }

        private bool HasHint()
        {
            return Hint != null;
        }

        public void BeforeTextChanged(ICharSequence s, int start, int count, int after)
        {
            if (!this.editingBefore)
            {
                editingBefore = true;

                if (start > this.lastValidMaskPosition)
                    ignore = true;
                int startingPosition = start;
                // A pure deletion moves the start left onto a slot, so deleting a literal removes
                // the typed character before it. In "(123) 4", deleting the space at 5 starts at
                // position 3.
                if (after == 0)
                    startingPosition = ErasingStart(start);
                Range range = CalculateRange(startingPosition, start + count);
                // When the span covers no slot, Start stays -1 and rawText is left unchanged.
                if (range.Start != -1)
                    this.rawText.SubtractFromString(range);
                // After a removal, the caret target is the nearest slot at or before the start.
                if (count > 0)
                    selection = PreviousValidPosition(start);
            }
        }

        private int ErasingStart(int start)
        {
            while (start > 0 && maskToRaw[start] == -1)
                start--;
            return start;
        }

        /// <summary>
        /// Collects the slot indexes of the first and last slots between start and end, both
        /// inclusive. From "(123) 4", CalculateRange(3, 6) gives Start 2 and End 3. A span reaching
        /// the mask length stretches End to the raw text length.
        /// </summary>
        private Range CalculateRange(int start, int end)
        {
            if (this.Mask == null)
            {
                return new Range
                {
                    Start = 0,
                    End = 0
                };
            }

            Range range = new Range();
            for (int i = start; i <= end && i < Mask.Length; i++)
            {
                if (maskToRaw[i] != -1)
                {
                    if (range.Start == -1)
                        range.Start = maskToRaw[i];
                    range.End = maskToRaw[i];
                }
            }

            if (end == Mask.Length)
                range.End = rawText.Length();

            if (range.Start == range.End && start < end)
            {
                int newStart = PreviousValidPosition(range.Start - 1);
                if (newStart < range.Start)
                    range.Start = newStart;
            }

            return range;
        }

        /// <summary>
        /// Walks left over literals; running past the start returns the first slot instead. With
        /// "(###) ###", 5 gives 3 and 0 gives 1.
        /// </summary>
        private int PreviousValidPosition(int currentPosition)
        {
            while (currentPosition >= 0 && maskToRaw[currentPosition] == -1)
            {
                currentPosition--;
                if (currentPosition < 0)
                    return NextValidPosition(0);
            }

            return currentPosition;
        }

        /// <summary>
        /// Walks right over literals; any position past the last slot becomes lastValidMaskPosition
        /// + 1. With "(###) ###", 4 gives 6 and 9 gives 9.
        /// </summary>
        private int NextValidPosition(int currentPosition)
        {
            while (currentPosition < lastValidMaskPosition && maskToRaw[currentPosition] == -1)
            {
                currentPosition++;
            }

            if (currentPosition > lastValidMaskPosition)
                return lastValidMaskPosition + 1;
            return currentPosition;
        }

		public void OnTextChanged(ICharSequence s, int start, int before, int count)
		{
            if (!editingOnChanged && editingBefore)
            {
                // The flag is set before the ignore check, so AfterTextChanged still redraws when
                // nothing is inserted.
                editingOnChanged = true;

                if (ignore)
                    return;

                if (count > 0)
                {
                    // Typing at position 4 of "(###) ###" goes into slot 3, shown at position 6.
                    int startingPosition = maskToRaw[NextValidPosition(start)];

                    string value = s.SubSequence(start, start + count);

                    // count becomes the number of characters rawText reports as added after
                    // filtering.
                    count = rawText.addToString(Clear(value), startingPosition, maxRawLength);

                    if (initialized)
                    {
                        int currentPosition;
                        // After one character is added at slot 2, the caret skips ") " to position
                        // 6; when no slot is left, it goes past the last slot.
                        if (startingPosition + count < rawToMask.Length)
                        {
                            currentPosition = rawToMask[startingPosition + count];
                        }
                        else
                        {
                            currentPosition = lastValidMaskPosition + 1;
                        }

                        selection = NextValidPosition(currentPosition);
                    }
                }
            }
        }

        /// <summary>
        /// Drops denied characters, then keeps only allowed ones when that list is set. With denied
        /// "-" and allowed digits, "12-a3" becomes "123".
        /// </summary>
        private string Clear(string value)
        {
            if (deniedChars != null)
            {
                foreach (char c in deniedChars.ToCharArray())
                    value = value.Replace(String.Format("{0}", c), "");
            }

            if (allowedChars != null)
            {
                System.Text.StringBuilder filtered = new System.Text.StringBuilder(value.Length);
                foreach (char c in value)
                {
                    if (allowedChars.ToList().Contains(c))
                        filtered.Append(c);
                }

                value = filtered.ToString();
            }

            return value;
        }

        public void OnFocusChange(View v, bool hasFocus)
        {
            focusChangeListener?.OnFocusChange(v, hasFocus);

            // focusChangeListener is told in both cases; only gaining focus moves the caret.
            if (!HasFocus)
                return;

            selectionChanged = false;
            this.SetSelection(LastValidPosition());
        }

        public bool OnEditorAction(TextView v, ImeAction actionId, KeyEvent e)
        {
            // Marks every editor action as handled, so TextView runs no default action handling.
            return true;
        }

        /// <summary>
        /// With "(###) ###", raw "12" gives 3 (the first empty slot), and six characters give 9
        /// (past the end).
        /// </summary>
        private int LastValidPosition()
        {
            if (rawText.Length() == maxRawLength)
                return rawToMask[rawText.Length() - 1] + 1;
            return NextValidPosition(rawToMask[rawText.Length()]);
        }

    }

    /// <summary>
    /// Span of slot indexes built by CalculateRange; -1 means no slot has been found yet.
    /// </summary>
    public class Range
    {
        public int Start { get; set; }

        public int End { get; set; }

        public Range()
        {
            Start = -1;
            End = -1;
        }
    }
}
