// Stands in for Mono.Android: Android.Text (input types, TextPaint, input filters, spanned text, text-change event
// arguments).
using System;
using System.Collections;
using System.Collections.Generic;
using Android.Graphics;
using Android.Runtime;
using Java.Lang;

namespace Android.Text
{
    [Flags]
    public enum InputTypes
    {
        Null = 0,
        ClassText = 1,
        ClassNumber = 2,
        ClassPhone = 3,
        ClassDatetime = 4,
        MaskClass = 15,
        TextVariationEmailAddress = 32,
        TextVariationUri = 16,
        TextVariationPassword = 128,
        TextVariationVisiblePassword = 144,
        TextVariationPostalAddress = 112,
        TextFlagCapCharacters = 4096,
        TextFlagCapWords = 8192,
        TextFlagCapSentences = 16384,
        TextFlagAutoCorrect = 32768,
        TextFlagMultiLine = 131072,
        TextFlagNoSuggestions = 524288,
        NumberFlagSigned = 4096,
        NumberFlagDecimal = 8192,
    }

    public class TextPaint : Paint
    {
        public TextPaint()
        {
        }

        public TextPaint(PaintFlags flags)
            : base(flags)
        {
        }
    }

    public interface ISpanned : ICharSequence
    {
    }

    public interface IEditable : ISpanned
    {
    }

    /// <summary>Text without markup, as an Android Spanned.</summary>
    public sealed class SpannedString : Java.Lang.Object, IEditable
    {
        private readonly string value;

        /// <summary>
        /// Android's SpannedString is immutable and is not an Editable, but this one implements
        /// IEditable. A null value gives empty text here, whereas Android's constructor fails on
        /// null.
        /// </summary>
        public SpannedString(string value)
        {
            this.value = value ?? string.Empty;
        }

        public char CharAt(int index) { return value[index]; }
        public int Length() { return value.Length; }
        public ICharSequence SubSequenceFormatted(int start, int end) { return new SpannedString(value.Substring(start, end - start)); }
        public override string ToString() { return value; }
        public IEnumerator<char> GetEnumerator() { return value.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return value.GetEnumerator(); }
    }

    public interface IInputFilter : IJavaObject
    {
        ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend);
    }

    /// <summary>Keeps text within a maximum length: an edit is cut to the room left.</summary>
    public class InputFilterLengthFilter : Java.Lang.Object, IInputFilter
    {
        private readonly int max;

        public InputFilterLengthFilter(int max)
        {
            this.max = max;
        }

        public int Max { get { return max; } }

        public ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
        {
            var keep = max - (dest.Length() - (dend - dstart));

            if (keep <= 0)
            {
                return new Java.Lang.String(string.Empty);
            }

            if (keep >= end - start)
            {
                return null;
            }

            keep += start;

            if (char.IsHighSurrogate(source.CharAt(keep - 1)))
            {
                keep--;

                if (keep == start)
                {
                    return new Java.Lang.String(string.Empty);
                }
            }

            return source.SubSequenceFormatted(start, keep);
        }
    }

    public class TextUtils : Java.Lang.Object
    {
        public static bool IsEmpty(string str)
        {
            return string.IsNullOrEmpty(str);
        }

        public sealed class TruncateAt : Java.Lang.Object
        {
            private readonly string name;
            private TruncateAt(string name) { this.name = name; }
            public static TruncateAt Start { get; } = new TruncateAt("START");
            public static TruncateAt Middle { get; } = new TruncateAt("MIDDLE");
            public static TruncateAt End { get; } = new TruncateAt("END");
            public static TruncateAt Marquee { get; } = new TruncateAt("MARQUEE");
            public override string ToString() { return name; }
        }
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(IEnumerable<char> text, int start, int beforeCount, int afterCount)
        {
            Text = text;
            Start = start;
            BeforeCount = beforeCount;
            AfterCount = afterCount;
        }

        public IEnumerable<char> Text { get; }
        public int Start { get; }
        public int BeforeCount { get; }
        public int AfterCount { get; }
    }

    public class AfterTextChangedEventArgs : EventArgs
    {
        public AfterTextChangedEventArgs(IEditable editable)
        {
            Editable = editable;
        }

        public IEditable Editable { get; }
    }
}
