/*
 * Measures and draws multi-line text with Android paint objects. The string is split on newline
 * into paragraphs, and when a rich format is requested each paragraph is split further into runs
 * at '*' and '_' markers. Each marker flips bold or italic for the runs that follow, and the
 * marker itself is never measured or drawn. The public MeasureText and DrawText overload chains
 * each end in one full overload that walks the paragraphs and hands every run to a private worker.
 * That worker either keeps the run on one line, possibly ellipsized, or word-wraps it; the line
 * counter, current X and truncation flags pass by reference, so consecutive runs continue on the
 * same line. For centered or right-aligned rich text, DrawText first replays each paragraph
 * through MeasureTextWidth to collect per-line widths, then draws left-aligned and uses those
 * widths to place each line.
 */
using System;
using System.Collections.Generic;

namespace Dorladex.Controls
{
    static class MBText
    {
        /// <summary>
        /// Shared paint used by every measurement call; it is reset at the start of each public
        /// measurement and given the run's font before each run, so concurrent measurements would
        /// share its state.
        /// </summary>
        static readonly Android.Text.TextPaint TextPaint= new Android.Text.TextPaint();
        static readonly char MarkerNewline= '\n';
        /// <summary>
        /// Rich-text markers: '*' toggles bold and '_' toggles italic in both the measure and draw
        /// passes.
        /// </summary>
        static readonly char[] MarkerRichText= new char[] { '*', '_' };

        /// <summary>
        /// Measures on a single unbounded line: no wrapping or truncation flags, unlimited lines,
        /// plain text.
        /// </summary>
        public static MBTextSizeF MeasureText(string text, MBFont font)
        {
            return MeasureText(text, font, float.MaxValue, MBTextFlow.None);
        }

        public static MBTextSizeF MeasureText(string text, MBFont font, float width)
        {
            return MeasureText(text, font, width, MBTextFlow.None);
        }

        public static MBTextSizeF MeasureText(string text, MBFont font, float width, MBTextFlow flow)
        {
            return MeasureText(text, font, width, flow, -1);
        }

        public static MBTextSizeF MeasureText(string text, MBFont font, float width, MBTextFlow flow, int maxLines)
        {
            return MeasureText(text, font, width, flow, maxLines, MBTextFormat.Plain);
        }

        /// <summary>
        /// Returns the size the text needs, with a flag set when not all of it fits. The width is
        /// the widest X any line reached, rounded up; the height is one line height per counted
        /// line, capped at the line limit.
        /// </summary>
        public static MBTextSizeF MeasureText(string text, MBFont font, float width, MBTextFlow flow, int maxLines, MBTextFormat format)
        {
            // A zero-sized result marked truncated means nothing can be shown, while an empty
            // string still takes one line of height.
            if(width <= 0.0f || maxLines == 0)
                return new MBTextSizeF(0.0f, 0.0f, true);
            if(font == null)
                return new MBTextSizeF(0.0f, 0.0f, true);
            if(text == null)
                return new MBTextSizeF(0.0f, 0.0f, true);
            if(text.Length == 0)
                return new MBTextSizeF(0.0f, font.GetLineHeight());

            // Clears the font and other settings a previous call left on the shared paint.
            TextPaint.Reset();

            int lineCount=  0,
                lineHeight= font.GetLineHeight();
            float lineX= 0.0f,
                lineWidth= 0.0f;
            // -1 means no line limit; any other value is used as given.
            int maximumLines= maxLines;
            if(maximumLines == -1)
                maximumLines= int.MaxValue;
            bool lineTruncated= false,
                textTruncated= false;

            // Each newline starts a new paragraph, so "a\n\nb" gives three paragraphs and the
            // middle one is empty.
            string[] paragraphs= text.Split(MarkerNewline);
            for(int paragraphIndex= 0, paragraphCount= paragraphs.Length; paragraphIndex < paragraphCount && !textTruncated; paragraphIndex++)
            {
                // Reaching the line limit before a paragraph starts means there is text left over
                // that will not be shown.
                if(lineCount >= maximumLines) {
                    textTruncated= true;
                    break;
                }

                lineX= 0.0f;

                string paragraph= paragraphs[paragraphIndex];
                // An empty paragraph takes one line of height but adds no width.
                if(paragraph.Length == 0) {
                    lineCount++;
                    continue;
                }

                // Plain format skips the marker scan, so '*' and '_' are measured as ordinary
                // characters.
                int markerIndex= (format == MBTextFormat.Plain) ? -1 : paragraph.IndexOfAny(MarkerRichText, 0);
                if(markerIndex != -1)
                {
                    int paragraphOffset= 0;
                    while(paragraphOffset < paragraph.Length)
                    {
                        // Measures the run before the marker; a marker at the run start, or two
                        // adjacent markers, gives a zero-length run that is skipped. Tracing
                        // "a*b*c": "a" is measured, bold toggles on, "b" is measured in bold, bold
                        // toggles off, and "c" is measured before the loop ends.
                        if(markerIndex - paragraphOffset > 0)
                            MeasureText(paragraph, paragraphOffset, markerIndex - paragraphOffset, font, flow, width, 0.0f, maximumLines, ref lineCount, ref lineX, ref lineWidth, ref lineTruncated, ref textTruncated);
                        // markerIndex equal to the paragraph length marks the final run, which has
                        // just been measured; a truncated line or truncated text also ends the
                        // paragraph.
                        if(markerIndex >= paragraph.Length || lineTruncated || textTruncated)
                            break;

                        // The toggled font stays in the local font variable, so a marker that is
                        // never closed carries its style into later paragraphs.
                        switch(paragraph[markerIndex]) {
                            case '*':   font= font.ToggleBold();    break;
                            case '_':   font= font.ToggleItalic();  break;
                        }

                        paragraphOffset= markerIndex + 1;
                        markerIndex= paragraph.IndexOfAny(MarkerRichText, paragraphOffset);
                        // With no marker left, the paragraph end acts as a final marker so the
                        // last run still gets measured.
                        if(markerIndex == -1)
                            markerIndex= paragraph.Length;
                    }
                }
                else
                    MeasureText(paragraph, 0, paragraph.Length, font, flow, width, 0.0f, maximumLines, ref lineCount, ref lineX, ref lineWidth, ref lineTruncated, ref textTruncated);

                // add 1 for the current line that our loop is currently processing
                lineCount++;
            }

            // Three lines of height 20 with no limit give a height of 60, and a widest line of
            // 87.3 gives a width of 88.
            return new MBTextSizeF((float)Math.Ceiling(lineWidth), (lineHeight * Math.Min(lineCount, maximumLines)), textTruncated);
        }

        /// <summary>
        /// Measures one run that starts at textOffset, continuing the current line at lineX, and
        /// updates the shared line state through the ref arguments. lineWidth keeps the widest X
        /// reached on any line and lineCount advances once per wrap. lineTruncated is set when the
        /// run was ellipsized, and textTruncated when the lines ran out or a word could not be
        /// placed.
        /// </summary>
        static void MeasureText(string text, int textOffset, int textLength, MBFont font, MBTextFlow flow, float width, float lineStart, int lineMax, ref int lineCount, ref float lineX, ref float lineWidth, ref bool lineTruncated, ref bool textTruncated)
        {
            var paint= TextPaint;

            // The font is applied before the widths are read, so characterWidths matches the run's
            // style.
            font.ApplyTo(paint);

            float[] characterWidths= paint.GetTextWidths(text, textOffset, textLength);

            int textEnd,
                wrapIndex,
                truncateIndex;

            // Single-line mode: either every line is to be truncated or wrapping is off, so the
            // run is laid out on the current line without breaking.
            if((flow & MBTextFlow.TruncateAllLines) != 0 || (flow & MBTextFlow.WordWrap) == 0)
            {
                // truncate line to fit into width available
                if((flow & MBTextFlow.Truncate) != 0) {

                    // Finds how much of the run fits in the width left on the current line.
                    truncateIndex= paint.GetTextTruncateIndex(text,
                                                              textOffset,
                                                              textOffset + textLength,
                                                              width - lineX,
                                                              characterWidths);
                    if(truncateIndex != textOffset + textLength) {
                        // Keeps at most the run length minus three characters, and stops before
                        // the character ahead of the truncate index, then appends "...". For
                        // offset 0, length 10 and truncate index 6 that is min(7, 5) = 5
                        // characters plus "...". The result replaces the run, so the offset
                        // restarts at 0.
                        text= text.Substring(textOffset, Math.Max(0, Math.Min(textLength- 3, truncateIndex- 1 - textOffset)))+ "...";
                        textOffset= 0;
                        textLength= text.Length;
                        lineTruncated= true;

                        // The widths are recomputed because the run text has changed.
                        characterWidths= paint.GetTextWidths(text);
                    }

                }

                // The run's single-line width moves lineX forward, so the next run starts where
                // this one ended.
                textEnd= paint.GetTextWidth(text,
                                            textOffset,
                                            textOffset + textLength,
                                            characterWidths,
                                            false);

                lineX+= textEnd;
                lineWidth= Math.Max(lineWidth, lineX);

                return;
            }

            // break text apart into lines that fit into the current line width

            textEnd= textOffset;

            int end= textOffset + textLength;

            // The first break is computed against the room left on the current line, because an
            // earlier run may already fill part of it.
            wrapIndex= paint.GetTextWrapIndex(text,
                                              textEnd,
                                              end,
                                              width - (lineX - lineStart),
                                              characterWidths);

            // Each pass completes one line that ends at wrapIndex; the part after the final wrap
            // is handled after the loop.
            while(wrapIndex < end)
            {
                // skip whitespace characters on wraps
                if(textEnd > textOffset || lineX == lineStart) {
                    // One leading whitespace character is dropped when the position is past the
                    // run start or at a line start, so a wrapped line does not begin with the
                    // space at the break.
                    if(char.IsWhiteSpace(text[textEnd]))
                        textEnd++;
                }

                // add the width of the line to the total line width
                int lineW=  paint.GetTextWidth(text,
                                               textEnd,
                                               wrapIndex,
                                               characterWidths,
                                               false);
                lineX+= lineW;
                lineWidth= Math.Max(lineWidth, lineX);

                // onto the next line
                if(lineCount < lineMax) {
                    // The new line starts at lineStart, and the break position becomes the start
                    // of the next line's text.
                    lineX=      lineStart;
                    textEnd=    wrapIndex;

                    if(textEnd > textOffset || lineX == lineStart) {
                        if(char.IsWhiteSpace(text[textEnd]))
                            textEnd++;
                    }

                    wrapIndex=  paint.GetTextWrapIndex(text, textEnd, end, (width - (lineX - lineStart)), characterWidths);
                    // No progress means not even one character fits on an empty line, so the rest
                    // is reported as truncated instead of looping.
                    if(wrapIndex == textEnd) {
                        textTruncated= true;
                        return;
                    }

                    lineCount++;
                }
                else
                {
                    // The line limit is used up while text remains.
                    textTruncated= true;
                    return;
                }
            }

            // skip whitespace characters on wraps
            if(textEnd > textOffset || lineX == lineStart) {
                if(char.IsWhiteSpace(text[textEnd]))
                    textEnd++;
            }

            // Measures the tail after the last wrap, which stays on the current line so the next
            // run can continue from it.
            int lastLineW= paint.GetTextWidth(text,
                                              textEnd,
                                              end,
                                              characterWidths,
                                              false);
            lineX+= lastLineW;
            lineWidth= Math.Max(lineWidth, lineX);
        }

        /// <summary>
        /// Draws left-aligned and truncated, with unlimited lines and plain format.
        /// </summary>
        public static void DrawText(MBCanvas canvas, string text, MBFont font, MBColor color, MBRectangleF rect)
        {
            DrawText(canvas, text, font, color, rect, MBTextAlignment.Left, MBTextFlow.Truncate);
        }

        public static void DrawText(MBCanvas canvas, string text, MBFont font, MBColor color, MBRectangleF rect, MBTextFlow flow)
        {
            DrawText(canvas, text, font, color, rect, MBTextAlignment.Left, flow);
        }

        public static void DrawText(MBCanvas canvas, string text, MBFont font, MBColor color, MBRectangleF rect, MBTextAlignment alignment, MBTextFlow flow)
        {
            DrawText(canvas, text, font, color, rect, alignment, flow, -1);
        }

        public static void DrawText(MBCanvas canvas, string text, MBFont font, MBColor color, MBRectangleF rect, MBTextAlignment alignment, MBTextFlow flow, int maxLines)
        {
            DrawText(canvas, text, font, color, rect, alignment, flow, maxLines, MBTextFormat.Plain);
        }

        /// <summary>
        /// Draws the text inside rect using the same paragraph and marker walk as MeasureText. Each
        /// line's top is lineY, which starts at rect.Y and moves down one line height per line.
        /// Only the TruncateLastLine test in the wrap path looks at rect.Bottom.
        /// </summary>
        public static void DrawText(MBCanvas canvas, string text, MBFont font, MBColor color, MBRectangleF rect, MBTextAlignment alignment, MBTextFlow flow, int maxLines, MBTextFormat format)
        {
            // Nothing is drawn when there is no width, the line limit is zero, the font is missing
            // or the text is empty.
            if(rect.Width <= 0.0f || maxLines == 0)
                return;
            if(font == null)
                return;
            if(string.IsNullOrEmpty(text))
                return;

            // The color is set once; the runs only switch fonts.
            canvas.AndroidSetTextColor(color);

            var fontMetric=     font.GetMetrics();
            // Baseline offset from a line's top: the negated ascent plus half the leading.
            float baseline=     -fontMetric.Ascent + fontMetric.Leading * 0.5f;

            int lineCount=  0,
                lineHeight= font.GetLineHeight();
            float lineX= rect.X,        // set it to X by default in case we are left aligned
                lineY= rect.Y;
            // -1 means unlimited lines.
            int maximumLines= maxLines;
            if(maximumLines == -1)
                maximumLines= int.MaxValue;

            // Rich text with markers is drawn in several runs per line, so the platform's per-call
            // alignment cannot place the line as a whole. It is drawn left-aligned, and the
            // private DrawText shifts each line using measured widths.
            if(format == MBTextFormat.Markdown && (text.IndexOfAny(MarkerRichText) != -1))
            {
                canvas.AndroidSetTextAlign(Android.Graphics.Paint.Align.Left);
            }
            else
            {
                // For plain text the anchor X is the rect center or right edge, and the canvas
                // alignment positions each drawn run around it.
                if(alignment == MBTextAlignment.Center)
                {
                    lineX= rect.CenterX;
                    canvas.AndroidSetTextAlign(Android.Graphics.Paint.Align.Center);
                }
                else if(alignment == MBTextAlignment.Right)
                {
                    lineX= rect.Right;
                    canvas.AndroidSetTextAlign(Android.Graphics.Paint.Align.Right);
                }
                else
                    canvas.AndroidSetTextAlign(Android.Graphics.Paint.Align.Left);
            }

            // Width of each line by line index, filled by MeasureTextWidth and read by the private
            // DrawText only for centered or right-aligned rich text. Other lines get a 0
            // placeholder so the indexes stay in step with lineCount.
            List<float> lineWidths= new List<float>();

            // Every line begins at this X: rect.X, the center or the right edge, depending on
            // alignment.
            float lineStart= lineX;
            bool lineTruncated= false,
                textTruncated= false;

            string[] paragraphs= text.Split(MarkerNewline);
            for(int paragraphIndex= 0, paragraphCount= paragraphs.Length; paragraphIndex < paragraphCount && !textTruncated; paragraphIndex++)
            {
                // Stops once the line limit is reached.
                if(lineCount >= maximumLines)
                    break;

                lineX= lineStart; // reset to the start of the line

                string paragraph= paragraphs[paragraphIndex];
                // An empty paragraph moves down one line and records a zero width to keep
                // lineWidths aligned.
                if(paragraph.Length == 0) {
                    lineCount++;
                    lineY+= lineHeight;
                    lineWidths.Add(0.0f);
                    continue;
                }

                int markerIndex= (format == MBTextFormat.Plain) ? -1 : paragraph.IndexOfAny(MarkerRichText);
                if(markerIndex != -1)
                {
                    int paragraphOffset;
                    
                    // Centered or right-aligned rich text needs each line's full width before any
                    // run is drawn, so the paragraph is first walked in measure-only mode.
                    if(alignment == MBTextAlignment.Center || alignment == MBTextAlignment.Right) {
                        // calculate the widths of the lines
                        paragraphOffset= 0;
                        markerIndex= paragraph.IndexOfAny(MarkerRichText);
                        // Measuring uses copies of the line index and position, so the drawing
                        // pass starts from the same line.
                        int measureCount= lineCount;
                        // The paragraph's starting font is saved because the measuring walk
                        // toggles font, and the drawing walk must replay the same toggles from the
                        // same starting font.
                        MBFont paragraphFont= font;
                        float measureY= lineY,
                            measureX= lineX;
                        while(paragraphOffset < paragraph.Length)
                        {
                            // Adds the run's width to lineWidths at the measured line, wrapping
                            // against the same available width the draw pass uses.
                            if(markerIndex - paragraphOffset > 0)
                                MeasureTextWidth(canvas, paragraph, paragraphOffset, markerIndex - paragraphOffset, font, flow, rect, lineHeight, maximumLines, baseline, lineStart, ref measureCount, ref measureX, ref measureY, ref lineTruncated, ref textTruncated, ref lineWidths);
                            if(markerIndex >= paragraph.Length || lineTruncated || textTruncated)
                                break;

                            switch(paragraph[markerIndex]) {
                                case '*':   font= font.ToggleBold();    break;
                                case '_':   font= font.ToggleItalic();  break;
                            }

                            paragraphOffset= markerIndex + 1;
                            markerIndex= paragraph.IndexOfAny(MarkerRichText, paragraphOffset);
                            if(markerIndex == -1)
                                markerIndex= paragraph.Length;
                        }

                        // reset it
                        font= paragraphFont;
                        // Rewinds the marker scan so drawing starts from the paragraph's first
                        // run.
                        paragraphOffset= 0;
                        markerIndex= paragraph.IndexOfAny(MarkerRichText);
                    }
                    else
                        paragraphOffset= 0;

                    // Drawing walk: the same run-and-toggle loop as the measuring walk, now
                    // emitting text at lineX and lineY.
                    while(paragraphOffset < paragraph.Length)
                    {
                        if(markerIndex - paragraphOffset > 0)
                            DrawText(canvas, paragraph, paragraphOffset, markerIndex - paragraphOffset, font, flow, rect, lineHeight, maximumLines, baseline, lineStart, alignment, format, lineWidths, ref lineCount, ref lineX, ref lineY, ref lineTruncated, ref textTruncated);
                        if(markerIndex >= paragraph.Length || lineTruncated || textTruncated)
                            break;

                        switch(paragraph[markerIndex]) {
                            case '*':   font= font.ToggleBold();    break;
                            case '_':   font= font.ToggleItalic();  break;
                        }

                        paragraphOffset= markerIndex + 1;
                        markerIndex= paragraph.IndexOfAny(MarkerRichText, paragraphOffset);
                        if(markerIndex == -1)
                            markerIndex= paragraph.Length;
                    }
                }
                else
                    DrawText(canvas, paragraph, 0, paragraph.Length, font, flow, rect, lineHeight, maximumLines, baseline, lineStart, alignment, MBTextFormat.Plain, lineWidths, ref lineCount, ref lineX, ref lineY, ref lineTruncated, ref textTruncated);

                // add 1 for the current line that our loop is currently processing
                lineCount++;
                // After each paragraph the next one starts a line lower, with a fresh zero-width
                // entry for the new line.
                lineY+= lineHeight;
                lineWidths.Add(0.0f);
            }
        }

        /// <summary>
        /// Draws one run starting at lineX on line lineY and advances the shared line state through
        /// the ref arguments. When rich text needs centering or right alignment, lineCount is the
        /// index into lineWidths. The layout follows the private MeasureText, but the available
        /// width is measured from lineStart instead of 0.
        /// </summary>
        static void DrawText(MBCanvas canvas, string text, int textOffset, int textLength, MBFont font, MBTextFlow flow, MBRectangleF rect, int lineHeight, int lineMax, float lineBaseline, float lineStart, MBTextAlignment alignment, MBTextFormat format, List<float> lineWidths, ref int lineCount, ref float lineX, ref float lineY, ref bool lineTruncated, ref bool textTruncated)
        {
            canvas.AndroidSetTextFont(font);

            float[] characterWidths= canvas.AndroidGetTextWidths(text, textOffset, textLength);

            int textEnd,
                wrapIndex,
                truncateIndex;

            // Single-line mode, as in measuring: the run stays on the current line and may be
            // ellipsized.
            if((flow & MBTextFlow.TruncateAllLines) != 0 || (flow & MBTextFlow.WordWrap) == 0)
            {
                // truncate line to fit into width available
                if((flow & MBTextFlow.Truncate) != 0) {
                    
                    // The room left is the rect width minus what earlier runs on this line already
                    // used.
                    truncateIndex= canvas.AndroidGetTruncateIndex(text,
                                                                  textOffset,
                                                                  textOffset + textLength,
                                                                  rect.Width - (lineX - lineStart),
                                                                  characterWidths);
                    if(truncateIndex != textOffset + textLength) {
                        // Same ellipsis rule as in measuring: at most the length minus three
                        // characters, ending before the character ahead of the truncate index,
                        // followed by "...".
                        text= text.Substring(textOffset, Math.Max(0, Math.Min(textLength- 3, truncateIndex- 1 - textOffset)))+ "...";
                        textOffset= 0;
                        textLength= text.Length;
                        lineTruncated= true;

                        characterWidths= canvas.AndroidGetTextWidths(text);
                    }

                }

                textEnd= canvas.AndroidGetTextWidth(text,
                                                    textOffset,
                                                    textOffset + textLength,
                                                    characterWidths);

                // adjust the start X for alignments
                if(format == MBTextFormat.Markdown && lineX == lineStart)
                {
                    // Only the first run on a line is repositioned. Centering takes the floor of
                    // rect.X plus half the unused width, so rect.X 10, width 200 and a measured
                    // line of 81 give floor(10 + 59.5) = 69. Right alignment starts at rect.Right
                    // minus the line width, and later runs follow on from lineX.
                    if(alignment == MBTextAlignment.Center)
                        lineX= (float)Math.Floor(rect.X + ((rect.Width - lineWidths[lineCount]) / 2.0f));
                    else if(alignment == MBTextAlignment.Right)
                        lineX= rect.Right - lineWidths[lineCount];
                }

                // The third argument is the end index, offset plus length.
                canvas.AndroidDrawText(text,
                                       textOffset,
                                       textOffset + textLength,
                                       lineX,
                                       lineY + lineBaseline);

                // Moves lineX past the drawn run so the next run continues on the same line.
                lineX+= textEnd;

                return;
            }

            // break text apart into lines that fit into the current line width

            textEnd= textOffset;

            int end= textOffset + textLength;

            wrapIndex= canvas.AndroidGetTextWrapIndex(text,
                                                      textEnd,
                                                      end,
                                                      rect.Width - (lineX - lineStart),
                                                      characterWidths);

            // Each pass draws one full line ending at wrapIndex and moves down a line; the
            // remainder is drawn after the loop.
            while(wrapIndex < end)
            {
                // skip whitespace characters on wraps
                if(textEnd > textOffset || lineX == lineStart) {
                    if(char.IsWhiteSpace(text[textEnd]))
                        textEnd++;
                }

                // if we are on our last line and want to truncate the text, do that now
                if((flow & MBTextFlow.TruncateLastLine) != 0) {
                    // The current line becomes the last one when one more line would reach the
                    // limit, or when the next line's top would reach rect.Bottom.
                    if((lineCount + 1 >= lineMax) || (lineY + lineHeight >= rect.Bottom)) {
                        // Keeps the line's text minus three characters, so a line from 20 to 35
                        // keeps 12 characters and adds "...". This ellipsized line ends drawing
                        // for the whole text.
                        truncateIndex= Math.Max(0, wrapIndex - textEnd - 3); // allow room for the "..."
                        string truncatedText= text.Substring(textEnd, truncateIndex)+ "...";

                        // draw the last little bit of text, adjust the start X for alignments
                        if(format == MBTextFormat.Markdown && lineX == lineStart)
                        {
                            if(alignment == MBTextAlignment.Center)
                                lineX= (float)Math.Floor(rect.X + ((rect.Width - lineWidths[lineCount]) / 2.0f));
                            else if(alignment == MBTextAlignment.Right)
                                lineX= rect.Right - lineWidths[lineCount];
                        }
                        canvas.AndroidDrawText(truncatedText, 0, truncatedText.Length, lineX, lineY + lineBaseline);

                        textTruncated= true;
                        return;
                    }
                }

                // add the width of the line to the total line width
                int lineW=  canvas.AndroidGetTextWidth(text, textEnd, wrapIndex, characterWidths);

                // adjust the start X for alignments
                if(format == MBTextFormat.Markdown && lineX == lineStart)
                {
                    if(alignment == MBTextAlignment.Center)
                        lineX= (float)Math.Floor(rect.X + ((rect.Width - lineWidths[lineCount]) / 2.0f));
                    else if(alignment == MBTextAlignment.Right)
                        lineX= rect.Right - lineWidths[lineCount];
                }

                // Draws the characters from textEnd up to wrapIndex.
                canvas.AndroidDrawText(text, textEnd, wrapIndex, lineX, lineY + lineBaseline);
                lineX+= lineW;

                // onto the next line
                if(lineCount < lineMax) {
                    // Moves to the next line: back to lineStart and one line height lower.
                    lineCount++;
                    lineX=      lineStart;
                    lineY+=     lineHeight;
                    textEnd=    wrapIndex;

                    if(textEnd > textOffset || lineX == lineStart) {
                        if(char.IsWhiteSpace(text[textEnd]))
                            textEnd++;
                    }

                    wrapIndex= canvas.AndroidGetTextWrapIndex(text, textEnd, end, rect.Width - (lineX - lineStart), characterWidths);
                    // As in measuring, no progress on an empty line means the next word cannot
                    // fit, so drawing stops and the text is marked truncated.
                    if(wrapIndex == textEnd) {
                        textTruncated= true;
                        return;
                    }
                }
                else
                {
                    textTruncated= true;
                    return;
                }
            }

            // skip whitespace characters on wraps
            if(textEnd > textOffset || lineX == lineStart) {
                if(char.IsWhiteSpace(text[textEnd]))
                    textEnd++;
            }

            // The tail after the last wrap is drawn on the current line and leaves lineX at its
            // end for the next run.
            int lastLineW= canvas.AndroidGetTextWidth(text, textEnd, end, characterWidths);

            // adjust the start X for alignments
            if(format == MBTextFormat.Markdown && lineX == lineStart)
            {
                if(alignment == MBTextAlignment.Center)
                    lineX= (float)Math.Floor(rect.X + ((rect.Width - lineWidths[lineCount]) / 2.0f));
                else if(alignment == MBTextAlignment.Right)
                    lineX= rect.Right - lineWidths[lineCount];
            }
            canvas.AndroidDrawText(text, textEnd, end, lineX, lineY + lineBaseline);
            lineX+= lastLineW;
        }

        /// <summary>
        /// Replays the private DrawText layout without drawing anything. It adds each run's width
        /// to lineWidths at that run's line index, so the draw pass can center or right-align rich
        /// lines. lineY is decreased per line, and its last-line test negates it.
        /// </summary>
        static void MeasureTextWidth(MBCanvas canvas, string text, int textOffset, int textLength, MBFont font, MBTextFlow flow, MBRectangleF rect, float lineHeight, int lineMax, float lineBaseline, float lineStart, ref int lineCount, ref float lineX, ref float lineY, ref bool lineTruncated, ref bool textTruncated, ref List<float> lineWidths)
        {
            canvas.AndroidSetTextFont(font);

            // Widths are read with the run's font, so the recorded line widths match that style.
            float[] characterWidths= canvas.AndroidGetTextWidths(text, textOffset, textLength);

            // ensure our line width array has enough lines
            while(lineWidths.Count <= lineCount)
                lineWidths.Add(0.0f);

            int textEnd,
                wrapIndex,
                truncateIndex;

            if((flow & MBTextFlow.TruncateAllLines) != 0 || (flow & MBTextFlow.WordWrap) == 0)
            {
                // truncate line to fit into width available
                if((flow & MBTextFlow.Truncate) != 0) {

                    truncateIndex= canvas.AndroidGetTruncateIndex(text,
                                                                  textOffset,
                                                                  textOffset + textLength,
                                                                  rect.Width - (lineX - lineStart),
                                                                  characterWidths);
                    if(truncateIndex != textOffset + textLength) {
                        text= text.Substring(textOffset, Math.Max(0, Math.Min(textLength- 3, truncateIndex- 1 - textOffset)))+ "...";
                        textOffset= 0;
                        textLength= text.Length;
                        lineTruncated= true;

                        characterWidths= canvas.AndroidGetTextWidths(text);
                    }

                }

                // The single-line width is added to the current line's entry, so runs on one line
                // add up to a single total.
                textEnd= canvas.AndroidGetTextWidth(text,
                                                    textOffset,
                                                    textOffset + textLength,
                                                    characterWidths);

                // update the line width
                lineWidths[lineCount]+= textEnd;

                lineX+= textEnd;

                return;
            }

            // break text apart into lines that fit into the current line width

            textEnd= textOffset;

            int end= textOffset + textLength;

            wrapIndex= canvas.AndroidGetTextWrapIndex(text,
                                                      textEnd,
                                                      end,
                                                      rect.Width - (lineX - lineStart),
                                                      characterWidths);

            // A wrap index of zero marks the line truncated and stops measuring this run.
            if(wrapIndex == 0) {
                lineTruncated= true;
                return;
            }

            while(wrapIndex < end)
            {
                // skip whitespace characters on wraps
                if(textEnd > textOffset || lineX == lineStart) {
                    if(char.IsWhiteSpace(text[textEnd]))
                        textEnd++;
                }

                // if we are on our last line and want to truncate the text, do that now
                if((flow & MBTextFlow.TruncateLastLine) != 0) {
                    // The line counts as the last one when one more line would reach the limit, or
                    // when the negated lineY plus a line height reaches rect.Bottom.
                    if((lineCount + 1 >= lineMax) || ((-lineY) + lineHeight >= rect.Bottom)) {
                        truncateIndex= Math.Max(0, wrapIndex - textEnd - 3); // allow room for the "..."
                        string truncatedText= text.Substring(textEnd, truncateIndex)+ "...";

                        // update the line width
                        characterWidths=    canvas.AndroidGetTextWidths(truncatedText);
                        // Records the width of the ellipsized text instead of the full line.
                        lineWidths[lineCount]+= canvas.AndroidGetTextWidth(truncatedText, characterWidths);

                        textTruncated= true;
                        return;
                    }
                }

                // add the width of the line to the total line width
                int lineW=  canvas.AndroidGetTextWidth(text, textEnd, wrapIndex, characterWidths);

                // update the line width
                lineWidths[lineCount]+= lineW;

                lineX+= lineW;

                // onto the next line
                if(lineCount < lineMax) {
                    // A new entry is added for the next line so that index lineCount stays valid.
                    lineCount++;
                    lineWidths.Add(0.0f);
                    lineX=      lineStart;
                    lineY-=     lineHeight;
                    textEnd=    wrapIndex;

                    if(textEnd > textOffset || lineX == lineStart) {
                        if(char.IsWhiteSpace(text[textEnd]))
                            textEnd++;
                    }

                    wrapIndex= canvas.AndroidGetTextWrapIndex(text, textEnd, end, rect.Width - (lineX - lineStart), characterWidths);
                    if(wrapIndex == textEnd) {
                        textTruncated= true;
                        return;
                    }
                }
                else
                {
                    textTruncated= true;
                    return;
                }
            }

            // skip whitespace characters on wraps
            if(textEnd > textOffset || lineX == lineStart) {
                if(char.IsWhiteSpace(text[textEnd]))
                    textEnd++;
            }

            // measure the last little bit of text
            int lastLineW= canvas.AndroidGetTextWidth(text, textEnd, end, characterWidths);

            // update the line width
            lineWidths[lineCount]+= lastLineW;

            // The tail stays on the current line, and lineX keeps its end so a following run adds
            // to the same entry.
            lineX+= lastLineW;
        }
    } // class MBText
} // namespace Dorladex.Controls
