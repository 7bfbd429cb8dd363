/*
 * Finds every line of a text that contains a search string, ignoring case, and keeps the hits for
 * stepping through them in a cycle. Search fills Result and resets the cursor, and Next, Prev and
 * GetIndex then read from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.GARVANEX.Common
{
    public class FoundPos
    {
        public long RowIndex { get; set; } = -1;
        /// <summary>
        /// Character offset of the line start, counting one character per line break.
        /// </summary>
        public long RowPos { get; set; } = -1;
        public int InRowPos { get; set; } = -1;
        public string Context { get; set; } = "";
        public DateTime? RowTime;
    }
    public class FoundTextResult
    {
        public List<FoundPos> Result = new List<FoundPos>();
        public string Text { get; set; } = "";
        public int CurrentIndex { get; set; } = -1;
        /// <summary>
        /// Advances the cursor and wraps: with three hits and CurrentIndex 2 it returns hit 0.
        /// Search leaves the cursor at 0, so the first Next after it returns hit 1.
        /// </summary>
        public FoundPos? Next()
        {
            if(Result.Count() > 0)
            {
                CurrentIndex++;
                if (CurrentIndex >= Result.Count)
                {
                    CurrentIndex = 0;
                }
                return Result[CurrentIndex];
            }
            return null;
        }
        /// <summary>
        /// Moves back with wraparound. From 0, or from the -1 left by Clear, it jumps to the last
        /// hit.
        /// </summary>
        public FoundPos? Prev()
        {
            if (Result.Count() > 0)
            {
                CurrentIndex--;
                if (CurrentIndex < 0)
                {
                    CurrentIndex = Result.Count - 1;
                }
                return Result[CurrentIndex];
            }
            return null;
        }
        public FoundPos? GetIndex(int index)
        {
            if (Result.Count() > index)
            {
                return Result[index];
            }
            return null;
        }
        public long Count
        {
            get { return Result.Count(); }
        }
        public void Clear()
        {
            Result.Clear();
            Text = "";
            CurrentIndex = -1;
        }
        /// <summary>
        /// Returns the number of matching lines, with one FoundPos per line even when the text
        /// occurs several times; InRowPos marks the first occurrence. For the lines ab and cd, cd
        /// gets RowPos 3. An empty search text matches every line at position 0. Text and RowTime
        /// are not set here.
        /// </summary>
        public int Search(string sourceText, string text)
        {
            string[] lines = sourceText.SplitIntoLines();
            Result.Clear();
            CurrentIndex = -1;

            if (lines != null && lines.Count() > 0)
            {
                long lineIndex = 0;
                long rowPos = 0;
                foreach (string line in lines)
                {
                    if (line.Contains(text, StringComparison.InvariantCultureIgnoreCase))
                    {
                        FoundPos res = new FoundPos();
                        res.RowIndex = lineIndex;
                        res.RowPos = rowPos;
                        res.InRowPos = line.IndexOf(text, StringComparison.InvariantCultureIgnoreCase);
                        res.Context = line;                        
                        Result.Add(res);
                    }
                    rowPos = rowPos + line.Length + 1;
                    lineIndex++;
                }
                CurrentIndex = 0;
            }

            return Result.Count();
        }
    }
}
