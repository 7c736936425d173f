/*
 * Represents one term of a braid-type algebra: a polynomial coefficient times framing elements
 * t_i^k and braiding generators g_i^k, each stored as an [index, exponent] pair. The three
 * list-taking constructors split or copy their input and then normalize it with RemoveDuplicates,
 * which merges equal neighbours and drops zero exponents. The multiplication operators concatenate
 * words into new ones. TraceHecke and TraceYokonumaHecke compute traces recursively: they expand
 * powers into sums of words through the quadratic relations, peel off a lone largest generator as
 * a factor, or rearrange the braiding by commuting or by replacing a bridge, and then recurse. The
 * helpers mutate Framing and Braiding in place, so calling a trace method changes the word it is
 * called on.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Braids
{
    /// <summary>
    /// Entries of Framing and Braiding are two-element arrays [index, exponent]. Three-element
    /// arrays [tag, index, exponent], tagged 't' or 'g', are the input form of the
    /// Word(List&lt;int[]&gt;) constructors.
    /// </summary>
    public class Word
    {
        #region Properties

        /// <summary>
        /// The parts of the word that correspond to framing elements.
        /// </summary>
        public List<int[]> Framing { get; set; }

        /// <summary>
        /// The parts of the word that correspond to groups elements.
        /// </summary>
        public List<int[]> Braiding { get; set; }

        /// <summary>
        /// The coefficient of the word.
        /// </summary>
        public PolyLib.Polynomial Coeff { get; set; }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Initialize an object of type Word.
        /// </summary>
        public Word()
        {
            Framing = new List<int[]>();
            
            Braiding = new List<int[]>();

            // With no elements and coefficient 1, a default word takes the first two branches of
            // operator *(Word, Word) and contributes only its coefficient.
            Coeff = new PolyLib.Polynomial(1);
        }

        /// <summary>
        /// Initialize an object of type Word. The first part of the elements is corresponding to framing elements
        /// and the last part is corresponsing to braiding elements.
        /// </summary>
        /// <param name="elements">The elements of the word being.</param>
        public Word(List<int[]> elements)
        {
            // Move framing part to Framing
            var splittedParts = MoveFramingPart(elements);
            // Item1 holds the framing pairs with their indexes moved to the front, and Item2 holds
            // the braiding pairs in their original order with the tags stripped.
            Framing = splittedParts.Item1;
            Braiding = splittedParts.Item2;
            Coeff = new PolyLib.Polynomial(1);
            // Normalizing here means every word built from a list starts with merged neighbours
            // and no zero exponents.
            RemoveDuplicates();
        }

        /// <summary>
        /// Initialize an object of type Word. The first part of the elements is corresponding to framing elements
        /// and the last part is corresponsing to braiding elements.
        /// </summary>
        /// <param name="elements">The elements of the word being.</param>
        /// <param name="coefficient">The coefficient of this word.</param>
        public Word(List<int[]> elements, PolyLib.Polynomial coefficient)
        {
            // Move framing part to Framing
            var splittedParts = MoveFramingPart(elements);
            Framing = splittedParts.Item1;
            Braiding = splittedParts.Item2;
            Coeff = coefficient.Copy();
            RemoveDuplicates();
        }

        /// <summary>
        /// Initialize an object of type Word.
        /// </summary>
        /// <param name="framingPart">The framing part of a word.</param>
        /// <param name="braidingPart">The braiding part of a word.</param>
        /// <param name="coefficient">The coefficient of this word.</param>
        public Word(List<int[]> framingPart, List<int[]> braidingPart, PolyLib.Polynomial coefficient)
        {
            // Only the first two entries of each pair are read. Longer arrays are accepted, and
            // shorter ones throw before anything is assigned.
            foreach (var e in framingPart)
            {
                if (e.Length < 2)
                {
                    throw new Exception("Data are missing from an framing element");
                }
            }
            foreach (var e in braidingPart)
            {
                if (e.Length < 2)
                {
                    throw new Exception("Data are missing from an braiding element");
                }
            }
            // Fresh arrays are built because RemoveDuplicates and BubbleHecke add to exponents in
            // place; sharing arrays would change the lists passed in.
            Framing = new List<int[]>();
            for(int i = 0; i < framingPart.Count; i++)
            {
                Framing.Add(new int[] { framingPart[i][0], framingPart[i][1] });
            }
            Braiding = new List<int[]>();
            for (int i = 0; i < braidingPart.Count; i++)
            {
                Braiding.Add(new int[] { braidingPart[i][0], braidingPart[i][1] });
            }
            Coeff = coefficient.Copy();
            RemoveDuplicates();
        }

        #endregion Constructors

        #region Operators

        /// <summary>
        /// Overload the multiplication operator to facilitate the multiplication of words.
        /// </summary>
        /// <param name="w1">The 1st word.</param>
        /// <param name="w2">The 2nd word.</param>
        /// <returns>Returns a new word as product of the input words.</returns>
        public static Word operator *(Word w1, Word w2)
        {
            // An operand with no framing and no braiding contributes only its coefficient, so the
            // other word is copied and the coefficients are multiplied.
            if (w2.Framing.Count == 0 && w2.Braiding.Count == 0)
            {
                return new Word(w1.Framing, w1.Braiding, w1.Coeff * w2.Coeff);
            }
            else if (w1.Framing.Count == 0 && w1.Braiding.Count == 0)
            {
                // Mirror of the case above, for an empty left operand.
                return new Word(w2.Framing, w2.Braiding, w1.Coeff * w2.Coeff);
            }
            else if (w2.Framing.Count == 0)
            {
                // When w2 has no framing, w1's framing is kept unchanged and only the two braiding
                // parts are concatenated, w1's first.
                var temp1 = new List<int[]>();
                for (int i = 0; i < w1.Braiding.Count; i++)
                {
                    temp1.Add(new int[] { w1.Braiding[i][0], w1.Braiding[i][1] });
                }
                for (int i = 0; i < w2.Braiding.Count; i++)
                {
                    temp1.Add(new int[] { w2.Braiding[i][0], w2.Braiding[i][1] });
                }
                return new Word(w1.Framing, temp1, w1.Coeff * w2.Coeff);
            }
            else
            {
                // In the general case both words are flattened into one tagged list in the order
                // w1 framing, w1 braiding, w2 framing, w2 braiding. The tagged constructor then
                // moves w2's framing to the front, re-indexing each element past every odd-power
                // generator of w1 it crosses.
                var temp1 = new List<int[]>();
                for (int i = 0; i < w1.Framing.Count; i++)
                {
                    temp1.Add(new int[] { 't', w1.Framing[i][0], w1.Framing[i][1] });
                }
                for (int i = 0; i < w1.Braiding.Count; i++)
                {
                    temp1.Add(new int[] { 'g', w1.Braiding[i][0], w1.Braiding[i][1] });
                }
                for (int i = 0; i < w2.Framing.Count; i++)
                {
                    temp1.Add(new int[] { 't', w2.Framing[i][0], w2.Framing[i][1] });
                }
                for (int i = 0; i < w2.Braiding.Count; i++)
                {
                    temp1.Add(new int[] { 'g', w2.Braiding[i][0], w2.Braiding[i][1] });
                }
                return new Word(temp1, w1.Coeff * w2.Coeff);
            }
        }

        /// <summary>
        /// Scales the coefficient and copies the elements into a new word; the word passed in is
        /// left unchanged.
        /// </summary>
        public static Word operator *(Word w, PolyLib.Polynomial p)
        {
            return new Word(w.Framing, w.Braiding, w.Coeff * p);
        }

        /// <summary>
        /// Delegates to the Word-first overload, so both operand orders give the same result.
        /// </summary>
        public static Word operator *(PolyLib.Polynomial p, Word w)
        {
            return w * p;
        }

        /// <summary>
        /// Overload the multiplication operator to facilitate the multiplication of words.
        /// </summary>
        /// <param name="w">The word.</param>
        /// <param name="elem">The added element.</param>
        /// <returns>Returns a new word as product of the input words.</returns>
        public static Word operator *(Word w, int[] elem)
        {
            // elem must be tagged as [tag, index, exponent].
            if (elem.Length < 3)
            {
                throw new Exception("Data are missing from an element");
            }
            // An element tagged 'g' is appended as braiding. Any other tag goes through the tagged
            // constructor, so a framing element is shifted to the front.
            if (elem[0] == 'g')
            {
                // The existing braiding arrays are collected without copying, but the three-list
                // constructor copies every pair, so the new word does not share them.
                var braiding = new List<int[]>();
                for (int i = 0; i < w.Braiding.Count; i++)
                {
                    braiding.Add(w.Braiding[i]);
                }
                braiding.Add(new int[] { elem[1], elem[2] });
                return new Word(w.Framing, braiding, w.Coeff);
            }
            else
            {
                var temp = new List<int[]>();
                for (int i = 0; i < w.Framing.Count; i++)
                {
                    temp.Add(new int[] { 't', w.Framing[i][0], w.Framing[i][1] });
                }
                for (int i = 0; i < w.Braiding.Count; i++)
                {
                    temp.Add(new int[] { 'g', w.Braiding[i][0], w.Braiding[i][1] });
                }
                // elem is appended as given. MoveFramingPart then re-indexes a 't' element as it
                // crosses all of w's braiding.
                temp.Add(elem);
                return new Word(temp, w.Coeff);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Takes the positions of every occurrence of one generator value and, for each pair,
        /// records its gap, meaning the number of elements strictly between the two going forward.
        /// The pair ranked first after sorting with DistComparer and reversing is handed to
        /// Commute, which tries to bring the two occurrences together.
        /// </summary>
        private void SearchCommute(int[] maxIndexes, bool yokonuma)
        {
            // The elapsed wall-clock time is added to the shared PolyLib.Time.Milliseconds counter
            // at the end.
            var startTime = DateTime.Now;
            var dists = new List<int[]>();
            // Find the distance of the max elements
            for (int i = 0; i < maxIndexes.Length; i++)
            {
                for (int j = i; j < maxIndexes.Length; j++)
                {
                    if (i != j)
                    {
                        if (maxIndexes[i] < maxIndexes[j])
                        {
                            // Example: positions 1 and 4 give a gap of 4 - 1 - 1 = 2.
                            dists.Add(new int[] { maxIndexes[i], maxIndexes[j], maxIndexes[j] - maxIndexes[i] - 1 });
                        }
                        else
                        {
                            // This formula counts the gap around the end of the list. It is used
                            // when an earlier entry is larger; for example, with 6 elements,
                            // positions 4 then 1 give 6 - 2 - 2 = 2. FindMaxIndexes and
                            // FindIndexes return ascending positions, so with their output only
                            // the other branch is taken.
                            dists.Add(new int[] { maxIndexes[i], maxIndexes[j], Braiding.Count - (maxIndexes[i] - maxIndexes[j] - 1) - 2 });
                        }
                    }
                }
            }
            dists.Sort(new DistComparer());
            dists.Reverse();
            // With fewer than two positions there is no pair, so only the normalization below
            // runs.
            if (dists.Count > 0)
            {
                Commute(dists[0][0], dists[0][1], false, 0, yokonuma);
            }
            // Try to cancel duplicate elements
            RemoveDuplicates();
            var endTime = DateTime.Now;
            PolyLib.Time.Milliseconds += (endTime - startTime).TotalMilliseconds;
        }

        /// <summary>
        /// Commutation.
        /// </summary>
        /// <param name="startIndex">The index that the commutation process begins.</param>
        /// <param name="endIndex">The index that the commutation process ends.</param>
        /// <param name="ignoreExp">Ignore exponent.</param>
        /// <param name="offset">Ignore the offset first strands.</param>
        /// <param name="yokonuma">Is it for Yokonuma Hecke?</param>
        /// <returns>True if commutation has been succesful else false.</returns>
        private bool Commute(int startIndex, int endIndex, bool ignoreExp, int offset, bool yokonuma)
        {
            // Tracks where the bubbled element lands. A value of -1 means nothing has been bubbled
            // yet.
            int temp = -1;
            // BubbleHecke moves offset+1 consecutive elements together, so offset elements must
            // exist before startIndex and after endIndex.
            if (startIndex < offset) { throw new Exception(); }
            if (Braiding.Count - endIndex - 1 < offset) { throw new Exception(); }
            // Bubble until start is placed next to end.
            int initialStart = startIndex;
            // BubbleHecke can merge two equal generators and delete one, so the count is compared
            // afterwards to tell whether positions after the merge have shifted.
            int countBefore = Braiding.Count;
            startIndex = BubbleHecke(startIndex, endIndex, offset,  yokonuma);
            int countAfter = Braiding.Count;
            if (ignoreExp)
            {
                // When exponents are ignored, endIndex is pulled back by the number of deleted
                // elements so that it still points at the same generator.
                if (countBefore - countAfter > 0) endIndex -= countBefore - countAfter;
            }
            else
            {
                // A merge produced a power greater than 1. Commute stops with true and leaves the
                // power in the word, where the trace methods find it through FindPowers.
                if (Braiding[startIndex][1] > 1) return true;
            }
            if (Braiding[startIndex][1] > 1 && !ignoreExp) return true;
            // The generator at endIndex is then moved back toward the original start position. Its
            // landing index bounds the range that the loop below compacts.
            var endPosition = BubbleHecke(endIndex, initialStart, offset, yokonuma);
            if (Braiding[endPosition][1] > 1 && !ignoreExp) return true;
            // Each element between the two moved generators is bubbled toward startIndex. When one
            // lands exactly at startIndex, startIndex advances so that later elements stack after
            // it.
            for (int i = startIndex + 1; i <= endPosition; i++)
            {
                // Can if startIndex - 1 commute?
                temp = BubbleHecke(i, startIndex, offset, yokonuma);
                // The last element of the range is not checked when it stops before endPosition.
                if (i == endPosition && temp < endPosition)
                {

                }
                else
                {
                    // The bubbled element reached the current front of the stack.
                    bool centerCondition = temp == startIndex;
                    bool condition = false;
                    if (temp > -1)
                    {
                        condition = Braiding[temp][1] > 1;
                    }
                    if (centerCondition)
                    {
                        if (condition && !ignoreExp) { return true; }
                        startIndex++;
                    }
                    else if (condition && !ignoreExp) { return true; }
                }
            }
            return false;
        }

        /// <summary>
        /// Commute two elements like in Hecke Algebra. g_{i}g_{i-1}g_{i} = g_{i-1}g_{i}g_{i-1}, ig_{i}^{a}i^{-1} = g_{i+1}^{a}.
        /// </summary>
        private int BubbleHecke(int start, int end, int offset, bool yokonuma)
        {
            // Moves the element at start toward end past every generator whose index differs by
            // more than 1, because such generators commute. Returns the element's new position,
            // adjusted if merging removed a neighbour.
            if (start < end)
            {
                // The scan stops at the first element within 1 of the moving generator, or just
                // past end. temp is then the last position the element can reach. Example:
                // [g3,g1,g5,g3] with start 0 and end 3 stops at position 3, so temp becomes 2.
                int temp = start;
                do
                {
                    temp++;
                }
                while (temp <= end && Math.Abs(Braiding[temp][0] - Braiding[start][0]) > 1);
                temp--;
                // Swap rotates the element into place. With offset > 0, the offset elements before
                // it are rotated along with it. In the example the list becomes [g1,g5,g3,g3].
                for (int i = 0; i <= offset; i++)
                {
                    Swap(Braiding, start - i, temp - i);
                }
                // An equal right neighbour is absorbed by adding its exponent. In the example this
                // gives [g1,g5,g3^2] and the position 2 is returned. When the merge happens at
                // end, the position is reported one lower.
                if (Braiding[temp][0] == Braiding[Compute.Mod(temp + 1, Braiding.Count)][0])
                {
                    Braiding[temp][1] += Braiding[Compute.Mod(temp + 1, Braiding.Count)][1];
                    Braiding.RemoveAt((temp + 1) % Braiding.Count);
                    if (temp == end)
                        return temp - 1;
                }
                // Only in Hecke mode is an equal left neighbour merged too. In that case the moved
                // element is absorbed into the neighbour and the neighbour's position is returned.
                if (!yokonuma && Braiding[temp][0] == Braiding[Compute.Mod(temp - 1, Braiding.Count)][0])
                {
                    Braiding[Compute.Mod(temp - 1, Braiding.Count)][1] += Braiding[temp][1];
                    Braiding.RemoveAt(temp);
                    return temp - 1;
                }
                return temp;
            }
            else if (start == end)
            {
                return start;
            }
            else
            {
                // Backward version of the scan: the element moves toward a lower end index, and
                // the offset elements after it travel with it.
                int temp = start;
                do
                {
                    temp--;
                }
                while (temp >= end && Math.Abs(Braiding[temp][0] - Braiding[start][0]) > 1);
                temp++;
                for (int i = 0; i <= offset; i++)
                {
                    Swap(Braiding, start + i, temp + i);
                }
                // In this direction the left neighbour is merged first and absorbs the moved
                // element, so the returned position is that neighbour's.
                if (Braiding[Compute.Mod(temp - 1, Braiding.Count)][0] == Braiding[temp][0])
                {
                    Braiding[Compute.Mod(temp - 1, Braiding.Count)][1] += Braiding[temp][1];
                    Braiding.RemoveAt(temp);
                    return temp - 1;
                }
                else if (!yokonuma && Braiding[temp][0] == Braiding[Compute.Mod(temp + 1, Braiding.Count)][0])
                {
                    // Only in Hecke mode is an equal right neighbour merged into the moved
                    // element.
                    Braiding[temp][1] += Braiding[Compute.Mod(temp + 1, Braiding.Count)][1];
                    Braiding.RemoveAt(Compute.Mod(temp + 1, Braiding.Count));
                    return temp;
                }
                return temp;
            }
        }

        /// <summary>
        /// Removes the entry at data1 and reinserts it at data2, shifting the entries in between
        /// one step toward data1. Example: [a,b,c,d] with Swap(0,2) becomes [b,c,a,d]. Equal
        /// positions change nothing.
        /// </summary>
        private void Swap(List<int[]> part, int data1, int data2)
        {
            if (data1 < data2)
            {
                var temp = part[data1];
                for (int i = data1; i < data2; i++)
                {
                    part[i] = part[i + 1];
                }
                part[data2] = temp;
            }
            else if (data1 > data2)
            {
                var temp = part[data1];
                for (int i = data1; i > data2; i--)
                {
                    part[i] = part[i - 1];
                }
                part[data2] = temp;
            }
            else
            {

            }
        }

        private bool HasPowers (List<int[]> part)
        {
            // True for any exponent other than 1, including 0 and negative exponents.
            return part.Where(w => w[1] != 1).Count() > 0;
        }

        /// <summary>
        /// Returns the positions of every entry whose exponent is not 1, ordered by their exponents
        /// under AbsComparer. The trace methods expand the entry at position 0 of the result.
        /// </summary>
        private int[] FindPowers(List<int[]> part)
        {
            var indexes = new List<int>();
            var exps = new List<int>();
            // Normalizes the whole word first, whichever list was passed, so that merged powers
            // are counted and the positions refer to the list after merging.
            RemoveDuplicates();
            for (int i=0; i<part.Count; i++)
            {
                if (part[i][1] != 1)
                {
                    indexes.Add(i);
                    exps.Add(part[i][1]);
                }
            }
            var indexesTemp = indexes.ToArray();
            var expsTemp = exps.ToArray();
            // The exponents are the sort keys, and the positions are reordered along with them.
            Array.Sort(expsTemp, indexesTemp, new AbsComparer());
            return indexesTemp;
        }

        /// <summary>
        /// Find the maximum element in braiding part.
        /// </summary>
        /// <returns>Returns the index of the maximum value.</returns>
        public int[] FindMaxIndexes(List<int[]> part)
        {
            // Returns the ascending positions of all entries whose index equals the largest index
            // in the list. Applied to Framing, it finds the framing element with the largest
            // index.
            var indexes = new List<int>();
            var temp = part.Select(w => w[0]).ToList();
            for (int i = 0; i < part.Count; i++)
            {
                // temp.Max() is evaluated only inside the loop, so an empty list returns an empty
                // array instead of throwing.
                if (temp[i] == temp.Max())
                {
                    indexes.Add(i);
                }
            }
            return indexes.ToArray();
        }

        /// <summary>
        /// Returns the ascending positions of all entries whose index equals ind. TraceHecke uses
        /// it to commute the next lower generator value.
        /// </summary>
        public int[] FindIndexes(List<int[]> part, int ind)
        {
            var indexes = new List<int>();
            var temp = part.Select(w => w[0]).ToList();
            for (int i = 0; i < part.Count; i++)
            {
                if (temp[i] == ind)
                {
                    indexes.Add(i);
                }
            }
            return indexes.ToArray();
        }

        /// <summary>
        /// Calculate the exponent sum.
        /// </summary>
        /// <returns>Returns the exponent sum.</returns>
        public int ExpSum()
        {
            // Framing exponents are not counted; only the braiding exponents are summed.
            int sum = 0;
            for (int i = 0; i < Braiding.Count; i++)
            {
                sum += Braiding[i][1];
            }
            return sum;
        }

        /// <summary>
        /// Find bridge for Hecke algebra.
        /// </summary>
        /// <returns>Returns the indexes of bridge. If bridge does not exists then (-1,-1).</returns>
        private Tuple<int, int> FindBridge()
        {
            // Looks for an inner position whose generator is one below both neighbours, as in
            // g_{k+1} g_k g_{k+1}. Each such valley is the centre of a candidate bridge.
            var points = new List<int>();
            for (int i = 1; i < Braiding.Count - 1; i++)
            {
                if (Braiding[i][0] == Braiding[i + 1][0] - 1 && Braiding[i][0] == Braiding[i - 1][0] - 1)
                {
                    points.Add(i);
                }
            }
            var pointsTemp = points.ToArray();
            int length = pointsTemp.Length;
            if (length > 0)
            {
                int[] dists = new int[length];
                for (int i = 0; i < length; i++)
                {
                    dists[i] = 0;
                }
                // Extends each valley outward while the elements at equal distances on both sides
                // match and each step outward raises the index by one. Example: [g1,g3,g2,g3,g1]
                // has its valley at position 2; j=1 matches, but j=2 fails because g1 is not g3+1,
                // so the returned span is g3 g2 g3.
                for (int i = 0; i < length; i++)
                {
                    int j = 1;
                    while (Braiding[Compute.Mod(pointsTemp[i] - j, Braiding.Count)][0] == Braiding[Compute.Mod(pointsTemp[i] + j, Braiding.Count)][0] &&
                          Braiding[Compute.Mod(pointsTemp[i] - j, Braiding.Count)][0] == Braiding[Compute.Mod(pointsTemp[i] - j + 1, Braiding.Count)][0] + 1)
                    {
                        j++;
                        dists[i]++;
                    }
                }
                // Sorting the widths ascending and reordering the centres with them puts the
                // widest bridge last, which is the one returned.
                Array.Sort(dists, pointsTemp);
                return new Tuple<int, int>(Compute.Mod(pointsTemp[length - 1] - dists[length - 1], Braiding.Count),
                                           Compute.Mod(pointsTemp[length - 1] + dists[length - 1], Braiding.Count));
            }
            else return new Tuple<int, int>(-1, -1);
        }

        /// <summary>
        /// Replace bridge for Hecke algebra.
        /// </summary>
        private void ReplaceBridge(int start, int end)
        {
            // Replaces a bridge such as g3 g2 g3 with its mirror image g2 g3 g2, which follows the
            // braid relation quoted on BubbleHecke. The widths are general: g3 g2 g1 g2 g3 becomes
            // g1 g2 g3 g2 g1. Every rewritten element gets exponent 1.
            if (start < end)
            {
                // dist is the half-width. For g3 g2 g1 g2 g3 it is 2, with a = 3 at the ends and b
                // = 1 at the centre.
                var dist = (end - start) / 2;
                var a = Braiding[start][0];
                var b = Braiding[start + dist][0];
                for (int i = 0; i < dist; i++)
                {
                    Braiding[start + i] = new int[] { b + i, 1 };
                    Braiding[end - i] = new int[] { b + i, 1 };
                }
                // The old end value moves to the centre, and the values b, b+1, ... fill the two
                // sides going inward.
                Braiding[start + dist] = new int[] { a, 1 };
            }
            else if(end < start)
            {
                // When the bridge wraps past the end of the list, Braiding is rotated so that the
                // bridge becomes contiguous, and the method recurses on the shifted span.
                if (end <= Braiding.Count / 2)
                {
                    // The last Count-start elements move to the front. Example: with 7 elements,
                    // start 5 and end 1, two elements move, and the bridge then spans positions 0
                    // to 3.
                    for(int i = 0; i < Braiding.Count - start; i++)
                    {
                        var temp = new int[] { Braiding[Braiding.Count - 1][0], Braiding[Braiding.Count - 1][1] };
                        Braiding.RemoveAt(Braiding.Count - 1);
                        Braiding.Insert(0, temp);
                    }
                    ReplaceBridge(0, end + Braiding.Count - start);
                }
                else
                {
                    // Otherwise the first end+1 elements move to the back, and the bridge ends at
                    // the last position.
                    for (int i = 0; i <= end; i++)
                    {
                        var temp = new int[] { Braiding[0][0], Braiding[0][1] };
                        Braiding.RemoveAt(0);
                        Braiding.Add(temp);
                    }
                    ReplaceBridge(start - end - 1, Braiding.Count - 1);
                }
            }
            // Runs after both the direct and the rotated paths, so equal neighbours created by the
            // rewrite are merged.
            RemoveDuplicates();
        }

        /// <summary>
        /// Try to remove the unnecessary framing and braiding elements.
        /// </summary>
        private void RemoveDuplicates()
        {
            // Framing is ordered by FramingComparer and then reversed, which makes entries with
            // equal indexes adjacent for the merge loop.
            Framing.Sort(new FramingComparer());

            Framing.Reverse();
            // After a merge, i is decremented so the combined entry is compared again with its new
            // neighbour.
            for (int i = 0; i < Framing.Count - 1; i++)
            {
                if (Framing[i][0] == Framing[i + 1][0])
                {
                    Framing[i][1] += Framing[i + 1][1];
                    Framing.RemoveAt(i + 1);
                    i--;
                }
            }
            if (Framing.Count > 1 && Framing[0][0] == Framing[Framing.Count - 1][0])
            {
                Framing[0][1] += Framing[Framing.Count - 1][1];
                Framing.RemoveAt(Braiding.Count - 1);
            }
            // Adjacent equal generators add their exponents. Example: [g2,g2,g2] becomes g2^3.
            for (int i = 0; i < Braiding.Count - 1; i++)
            {
                if (Braiding[i][0] == Braiding[i + 1][0])
                {
                    Braiding[i][1] += Braiding[i + 1][1];
                    Braiding.RemoveAt(i + 1);
                    i--;
                }
            }
            if (Framing.Count == 0)
            {
                // Only when there is no framing are the first and last generators merged as if the
                // braiding were closed into a cycle. With framing present this wrap-around merge
                // is skipped.
                if (Braiding.Count > 1 && Braiding[0][0] == Braiding[Braiding.Count - 1][0])
                {
                    Braiding[0][1] += Braiding[Braiding.Count - 1][1];
                    Braiding.RemoveAt(Braiding.Count - 1);
                }
            }
            // Runs last, after all merging, so pairs like g2 g2^-1 that merged into g2^0 are
            // removed.
            DeleteZeroExp();
        }

        /// <summary>
        /// Reduces every framing exponent with Compute.Mod by d. Braiding exponents are untouched.
        /// </summary>
        private void RemoveModDuplicates(int d)
        {
            for (int i = 0; i < Framing.Count; i++)
            {
                Framing[i][1] = Compute.Mod(Framing[i][1], d);
            }
        }

        /// <summary>
        /// After each removal, i steps back so the element that moved into position i is not
        /// skipped.
        /// </summary>
        private void DeleteZeroExp()
        {
            for (int i = 0; i < Framing.Count; i++)
            {
                if (Framing[i][1] == 0)
                {
                    Framing.RemoveAt(i);
                    i--;
                }
            }
            for (int i = 0; i < Braiding.Count; i++)
            {
                if (Braiding[i][1] == 0)
                {
                    Braiding.RemoveAt(i);
                    i--;
                }
            }
        }

        /// <summary>
        /// Split a word into to parts (framing or braiding) in a given position.
        /// </summary>
        /// <param name="pos">The position of the index.</param>
        /// <returns>Returns a tuple which contains the elements before and after the index.</returns>
        private Tuple<List<int[]>, List<int[]>> Split(int pos)
        {
            // Copies the braiding before and after pos and leaves out pos itself. Framing is not
            // included; callers pass it separately.
            var part1 = new List<int[]>();
            var part2 = new List<int[]>();
            for (int i = 0; i < pos; i++)
            {
                part1.Add(new int[] { Braiding[i][0], Braiding[i][1] });
            }
            for (int i = pos + 1; i < Braiding.Count; i++)
            {
                part2.Add(new int[] { Braiding[i][0], Braiding[i][1] });
            }
            return new Tuple<List<int[]>, List<int[]>>(part1, part2);
        }

        private Tuple<List<int[]>, List<int[]>> SplitYokonuma(int pos)
        {
            var part1 = new List<int[]>();
            var part2 = new List<int[]>();
            for (int i = 0; i < Framing.Count; i++)
            {
                // The returned lists carry 't'/'g' tags, so they are meant for the
                // Word(List<int[]>) constructor, which re-sorts framing. The framing elements are
                // placed before all braiding elements.
                part1.Add(new int[] { 't', Framing[i][0], Framing[i][1] });
            }
            for (int i = 0; i < pos; i++)
            {
                part1.Add(new int[] { 'g', Braiding[i][0], Braiding[i][1] });
            }
            for (int i = pos + 1; i < Braiding.Count; i++)
            {
                part2.Add(new int[] { 'g', Braiding[i][0], Braiding[i][1] });
            }
            return new Tuple<List<int[]>, List<int[]>>(part1, part2);
        }

        /// <summary>
        /// Split a word into two parts (framing or braiding) in a given position.
        /// </summary>
        /// <param name="frame">True if framing element else false.</param>
        /// <param name="pos">The position of the index.</param>
        /// <returns>Returns a list which contains the elements before and after the index.</returns>
        [Obsolete]
        private Word[] Split_old(bool frame, int pos)
        {
            // Split the word and copy in temp words
            Word[] parts = new Word[] { new Word(), new Word() };

            // For a framing split, the element at pos is dropped, the framing before it goes to
            // the first word, and the framing after it together with all the braiding goes to the
            // second.
            if (frame)
            {
                for (int i = 0; i < pos; i++)
                {
                    parts[0].Framing.Add(new int[] { Framing[i][0], Framing[i][1] });
                }
                for (int i = pos + 1; i < Framing.Count; i++)
                {
                    parts[1].Framing.Add(new int[] { Framing[i][0], Framing[i][1] });
                }
                for (int i = 0; i < Braiding.Count; i++)
                {
                    parts[1].Braiding.Add(new int[] { Braiding[i][0], Braiding[i][1] });
                }
            }
            else
            {
                // For a braiding split, all the framing stays with the first word together with
                // the braiding before pos.
                for (int i = 0; i < Framing.Count; i++)
                {
                    parts[0].Framing.Add(new int[] { Framing[i][0], Framing[i][1] });
                }
                for (int i = 0; i < pos; i++)
                {
                    parts[0].Braiding.Add(new int[] { Braiding[i][0], Braiding[i][1] });
                }
                for (int i = pos + 1; i < Braiding.Count; i++)
                {
                    parts[1].Braiding.Add(new int[] { Braiding[i][0], Braiding[i][1] });
                }
            }
            // Only the first word is normalized.
            parts[0].RemoveDuplicates();
            return parts;
        }

        /// <summary>
        /// Move all framing element from braiding part to framing part.
        /// </summary>
        /// <param name="elements">The elements of a word.</param>
        /// <returns>Returns a tuple which contains the framing and braiding part.</returns>
        private static Tuple<List<int[]>, List<int[]>> MoveFramingPart(List<int[]> elements)
        {
            // Every input element must carry a tag, an index and an exponent; a shorter element
            // throws before anything is moved.
            foreach (var e in elements)
            {
                if (e.Length < 3)
                {
                    throw new Exception("Data are missing from an element");
                }
            }
            // Framing elements are removed from a copy, so the caller's list is left as it was.
            elements = new List<int[]>(elements);

            var framingTemp = new List<int[]>();
            var braidingTemp = new List<int[]>();

            // Find framing elements
            for (int i = 0; i < elements.Count; i++)
            {
                // An element tagged 't' is a framing element and goes to Framing; every other
                // element, including those tagged 'g', is kept as braiding. The tag rule follows
                // from this test and from the operators that build tagged lists.
                if (elements[i][0] == 't')
                {
                    // startIndex starts at the element's written index and is shifted by the walk
                    // over the earlier elements below.
                    int startIndex = elements[i][1];
                    for (int j = i - 1; j > -1; j--)
                    {
                        // Walking back from the framing element, each odd-power braiding element
                        // on the same or the preceding index shifts the framing index by one, up
                        // or down, so the framing element is re-indexed as if moved to the front.
                        // Even powers leave the index unchanged. Example: ['g',2,1] before
                        // ['t',2,5] moves it to index 3.
                        if (elements[j][1] == startIndex && elements[j][0] == 'g' && elements[j][2] % 2 != 0) startIndex++;
                        else if (elements[j][1] + 1 == startIndex && elements[j][0] == 'g' && elements[j][2] % 2 != 0) startIndex--;
                    }
                    // If the framing element t^n appears between i-1 and 0 indexes and the the elements before  i-1 indexes are
                    // modified, then we need to modify this framing element t^n. The new index goes
                    // into Framing, not into the caller's element.
                    framingTemp.Add(new int[] { startIndex, elements[i][2] });
                    // The element is removed from the copy, and i steps back so that the element
                    // following it is not skipped.
                    elements.RemoveAt(i);
                    i--;
                }
            }

            // Fill the braiding part;
            for (int i = 0; i < elements.Count; i++)
            {
                // Only framing elements were removed, so every remaining element keeps its order
                // and loses its tag.
                braidingTemp.Add(new int[] { elements[i][1], elements[i][2] });
            }

            return new Tuple<List<int[]>, List<int[]>>(framingTemp, braidingTemp);
        }

        /// <summary>
        /// Create a copy of a word and add a new element.
        /// </summary>
        /// <param name="w1">The input word.</param>
        /// <param name="elem">The element that will be added.</param>
        /// <returns>Returns the new word.</returns>
        private static List<int[]> MergeHecke(Word w1, int[] elem)
        {
            // Braiding-only merge: w1's framing and coefficient are not carried into the result.
            var braidingTemp = new List<int[]>();
            for (int i = 0; i < w1.Braiding.Count; i++)
            {
                braidingTemp.Add(new int[] { w1.Braiding[i][0], w1.Braiding[i][1] });
            }
            // The other entries are copies, but elem is appended as given.
            braidingTemp.Add(elem);
            return braidingTemp;
        }

        /// <summary>
        /// Create a copy of a word and add a new word.
        /// </summary>
        /// <param name="w1">The input word.</param>
        /// <param name="w2">The word that will be added.</param>
        /// <returns>Returns the new word.</returns>
        private static List<int[]> MergeHeckeWords(Word w1, Word w2)
        {
            // Concatenates w1's braiding and then w2's. Framing and coefficients of both words are
            // left out.
            var braidingTemp = new List<int[]>();
            for (int i = 0; i < w1.Braiding.Count; i++)
            {
                braidingTemp.Add(new int[] { w1.Braiding[i][0], w1.Braiding[i][1] });
            }
            for (int i = 0; i < w2.Braiding.Count; i++)
            {
                braidingTemp.Add(new int[] { w2.Braiding[i][0], w2.Braiding[i][1] });
            }
            return braidingTemp;
        }

        /// <summary>
        /// Calculate the trace of a word in Hecke algebra.
        /// </summary>
        /// <returns>Return the trace of a word.</returns>
        public PolyLib.Polynomial TraceHecke()
        {
            // The Hecke trace works on braiding alone, so Framing is discarded from this word
            // itself before normalizing.
            Framing.Clear();
            RemoveDuplicates();
            // The empty word traces to its coefficient.
            if (Braiding.Count == 0)
            {
                return Coeff;
            }
            else if (Braiding.Count == 1)
            {
                // A single generator g^n is evaluated in closed form by TraceHeckeUnit.
                return Coeff * TraceHeckeUnit(Braiding[0]);
            }
            else
            {
                // C2
                var posPowers = FindPowers(Braiding);
                // Any exponent other than 1 is expanded through the quadratic relation into two
                // words. Their coefficients come from the relation alone, so this word's Coeff is
                // multiplied in here.
                if(posPowers.Length > 0)
                {
                    List<Word> temp = QuadraticRelationHecke(posPowers[0]);
                    return Coeff * (temp[0].TraceHecke() + temp[1].TraceHecke());
                }
                // C1
                var maxIndexes = FindMaxIndexes(Braiding);
                // A largest generator that occurs only once is removed and contributes a factor z.
                // Example: g1 g2 drops g2, g1 traces to Coeff·z, and the result is z²·Coeff.
                if (maxIndexes.Length == 1)
                {
                    Braiding.RemoveAt(maxIndexes[0]);
                    PolyLib.Polynomial result1 = TraceHecke();
                    // The recursive result already contains Coeff, because the word keeps its
                    // coefficient, so it is only multiplied by z.
                    return new PolyLib.Polynomial(new PolyLib.MultiVarTerm[] { new PolyLib.MultiVarTerm(1, 'z', 1) }) * result1;
                }
                // C3
                SearchCommute(maxIndexes, false);
                // Commuting may have merged the two largest generators into a power, which is then
                // expanded as in C2. The loop body returns on its first pass.
                posPowers = FindPowers(Braiding);
                if (posPowers.Length > 0)
                {
                    for (int i = 0; i < posPowers.Length; i++)
                    {
                        List<Word> temp = QuadraticRelationHecke(posPowers[0]);
                        return Coeff * (temp[0].TraceHecke() + temp[1].TraceHecke());
                    }
                }
                else
                {
                    // C4
                    var bridge = FindBridge();
                    // When no bridge exists, the next lower generator values are commuted in turn:
                    // maxValue-1, then maxValue-2, and so on. For maxValue 5, values 4 and 3 are
                    // tried, and the loop stops when counter reaches 3.
                    var counter = 1;
                    var maxValue = Braiding[maxIndexes[0]][0];
                    while (bridge.Item1 == -1 && counter != maxValue - 2)
                    {
                        SearchCommute(FindIndexes(Braiding, maxValue - counter), false);
                        posPowers = FindPowers(Braiding);
                        if (posPowers.Length > 0)
                        {
                            for (int i = 0; i < posPowers.Length; i++)
                            {
                                List<Word> temp = QuadraticRelationHecke(posPowers[0]);
                                return Coeff * (temp[0].TraceHecke() + temp[1].TraceHecke());
                            }
                        }
                        bridge = FindBridge();
                        counter++;
                    }
                    // C4
                    if (bridge.Item1 == -1) throw new Exception("The trace for this word cannot be calculated");
                    // The bridge is replaced on a copy carrying the same coefficient, and the
                    // copy's trace is returned without multiplying by Coeff again.
                    Word replaced = new Word(Framing, Braiding, Coeff);
                    replaced.ReplaceBridge(bridge.Item1, bridge.Item2);
                    return replaced.TraceHecke();
                }
            }
            return null;
        }

        /// <summary>
        /// Calculate the trace of the unit Hecke braid.
        /// </summary>
        /// <returns>Return the trace of the unit Hecke braid.</returns>
        private static PolyLib.Polynomial TraceHeckeUnit(int[] symbol)
        {
            // Input is [index, exponent]; only the exponent affects the result. Exponent 0 gives
            // 1, and exponent 1 gives z.
            if (symbol[1] == 0)
            {
                return new PolyLib.Polynomial(new PolyLib.MultiVarTerm[] { new PolyLib.MultiVarTerm(1) });
            }
            else if(symbol[1] == 1)
            {
                return new PolyLib.Polynomial(new PolyLib.MultiVarTerm[] { new PolyLib.MultiVarTerm(1, new Tuple<char, int>[] { new Tuple<char, int>('z', 1) }) });
            }
            else if (symbol[1] > 1)
            {
                // For n > 1, S is the alternating sum q^{n-1} - q^{n-2} + ... ± q, and the result
                // is (S - (-1)^n)·z + S. Example: n = 2 gives S = q and (q - 1)z + q.
                int counter = 1;
                var terms = new List<PolyLib.MultiVarTerm>();
                for (int power = Math.Abs(symbol[1]) - 1; power > 0; power--)
                {
                    terms.Add(new PolyLib.MultiVarTerm(counter, new Tuple<char, int>[] { new Tuple<char, int>('q', Math.Sign(symbol[1]) * power) }));
                                    counter *= -1;
                }
                var sumTerm = new PolyLib.Polynomial(terms);
                var unitTerm = new PolyLib.MultiVarTerm(1, new Tuple<char, int>[] { new Tuple<char, int>('z', 1) });
                return (sumTerm - Math.Pow(-1, symbol[1])) * unitTerm + sumTerm;
            }
            else
            {
                // For negative n, S = q^{n} - q^{n+1} + ... ± q^{-1}, starting from q^{n}. The
                // result is S·z + S + (-1)^n. Example: n = -1 gives q^{-1}z + q^{-1} - 1.
                int counter = 1;
                var terms = new List<PolyLib.MultiVarTerm>();
                for (int power = Math.Abs(symbol[1]); power > 0; power--)
                {
                    terms.Add(new PolyLib.MultiVarTerm(counter, new Tuple<char, int>[] { new Tuple<char, int>('q', Math.Sign(symbol[1]) * power) }));
                    counter *= -1;
                }
                var sumTerm = new PolyLib.Polynomial(terms);
                var unitTerm = new PolyLib.MultiVarTerm(1, new Tuple<char, int>[] { new Tuple<char, int>('z', 1) });
                return sumTerm * unitTerm + sumTerm + Math.Pow(-1, symbol[1]);
            }
        }

        /// <summary>
        /// Provides the quadratic relation of Hecke algebra.
        /// </summary>
        /// <param name="pos">The position of power.</param>
        /// <returns>Return two words, which the second one corresponds to the substitution of the power.</returns>
        public List<Word> QuadraticRelationHecke(int pos)
        {
            // Rewrites the generator g^n at pos as a combination of a word with g^1 in its place
            // and a word with it removed. Both words keep this word's Framing and get coefficient
            // 1 times the relation's coefficient, so the caller multiplies by Coeff.
            var power = Braiding[pos][1];
            var counter = 1;
            // Split copies the braiding on either side of pos, without the element at pos itself.
            var splittedParts = Split(pos);
            var part = new List<int[]>();
            var part2 = new List<int[]>();
            for (int i = 0; i < splittedParts.Item1.Count; i++)
            {
                part.Add(new int[] { splittedParts.Item1[i][0], splittedParts.Item1[i][1] });
                part2.Add(new int[] { splittedParts.Item1[i][0], splittedParts.Item1[i][1] });
            }
            // Only the first word gets the generator back, with exponent 1.
            part.Add(new int[] { Braiding[pos][0], 1 });
            for (int i = 0; i < splittedParts.Item2.Count; i++)
            {
                part.Add(new int[] { splittedParts.Item2[i][0], splittedParts.Item2[i][1] });
                part2.Add(new int[] { splittedParts.Item2[i][0], splittedParts.Item2[i][1] });
            }
            var summation = new PolyLib.Polynomial();
            // The constructor normalizes, so generators that become adjacent after removing pos
            // are merged.
            var temp1 = new Word(Framing, part, new PolyLib.Polynomial(1));
            var temp2 = new Word(Framing, part2, new PolyLib.Polynomial(1));
            // For n > 0, S = q^{n-1} - q^{n-2} + ... ± q. Example: n = 2 gives g^2 = (q - 1)·g +
            // q.
            if (power > 0)
            {
                for (int i = Math.Abs(power) - 1; i > 0; i--)
                {
                    summation.Add(new PolyLib.MultiVarTerm(counter, new Tuple<char, int>[] { new Tuple<char, int>('q', Math.Sign(power) * i) }));
                    counter *= -1;
                }
                temp1.Coeff *= summation - Math.Pow(-1, power);
                temp2.Coeff *= summation;
            }
            else
            {
                // For n < 0, S starts at q^{n}. Example: n = -1 gives g^{-1} = q^{-1}·g + (q^{-1}
                // - 1).
                for (int i = Math.Abs(power); i > 0; i--)
                {
                    summation.Add(new PolyLib.MultiVarTerm(counter, new Tuple<char, int>[] { new Tuple<char, int>('q', Math.Sign(power) * i) }));
                    counter *= -1;
                }
                temp1.Coeff *= summation;
                temp2.Coeff *= summation + Math.Pow(-1, power);
            }
            return new List<Word>() { temp1, temp2 };
        }

        private static PolyLib.Polynomial TraceYokonumaHeckeUnit(int framingPower, bool hasBraiding)
        {
            // Trace of a single factor: with no framing power, 1 without braiding and z with
            // braiding.
            if (framingPower == 0)
            {
                if (!hasBraiding)
                {
                    return new PolyLib.Polynomial(1);
                }
                else
                {
                    return new PolyLib.Polynomial(new PolyLib.MultiVarTerm[] { new PolyLib.MultiVarTerm(1, 'z', 1) });
                }
            }
            else
            {
                if (!hasBraiding)
                {
                    // A framing power k > 0 maps to a variable named by the letter 'A' + k - 1, so
                    // k = 1 gives 'A' and k = 2 gives 'B'. With braiding present, z is added to
                    // it.
                    return new PolyLib.Polynomial(new PolyLib.MultiVarTerm[] { new PolyLib.MultiVarTerm(1, new Tuple<char, int>[] { new Tuple<char, int>((char)('A' + framingPower - 1), 1) }) });
                }
                else
                {
                    return new PolyLib.Polynomial(new PolyLib.MultiVarTerm[] { new PolyLib.MultiVarTerm(1, 'z', 1),
                                                                               new PolyLib.MultiVarTerm(1, new Tuple<char, int>[] { new Tuple<char, int>((char)('A' + framingPower - 1), 1) })
                    });
                }
            }
        }

        public List<Word> QuadraticRelationYokonumaHecke(int d, int pos)
        {
            // Reduces this word's own framing exponents by d before splitting.
            RemoveModDuplicates(d);
            var power = Braiding[pos][1];
            var positionalIndex = Braiding[pos][0];
            var output = new List<Word>();
            // The first part is all the framing plus the braiding before pos, and the second is
            // the braiding after pos, both tagged. 't' elements inserted between them are
            // re-indexed by MoveFramingPart across the braiding that precedes them.
            var splittedParts = SplitYokonuma(pos);
            var summation = new PolyLib.Polynomial();
            // Braiding^(-pow)
            List<List<int[]>> braidingParts = new List<List<int[]>>();
            var braiding12 = new List<int[]>();
            // The four branches differ by the sign and parity of the power. Each one returns one
            // word with coefficient 1, followed by two words for each j from 0 to d-1, so 1 + 2d
            // words in total.
            if (power > 0) { 
                if(power % 2 == 0)
                {
                    braiding12 = new List<int[]>();
                    for (int i = 0; i < splittedParts.Item1.Count; i++)
                    {
                        braiding12.Add(new int[] { splittedParts.Item1[i][0], splittedParts.Item1[i][1], splittedParts.Item1[i][2] });
                    }
                    for (int i = 0; i < splittedParts.Item2.Count; i++)
                    {
                        braiding12.Add(new int[] { splittedParts.Item2[i][0], splittedParts.Item2[i][1], splittedParts.Item2[i][2] });
                    }
                    // For even positive powers, the coefficient-1 word has the generator removed
                    // entirely.
                    output.Add(new Word(braiding12, new PolyLib.Polynomial(1)));
                    // The sum is over pow < n/2 of (u^{2pow+1} - u^{2pow})/d. Example: n = 2 gives
                    // (u - 1)/d.
                    for (int pow = 0; pow < power / 2; pow++)
                    {
                        summation.Add(new PolyLib.MultiVarTerm(1.0 / d, new Tuple<char, int>[] { new Tuple<char, int>('u', 2 * pow + 1) }));
                        summation.Add(new PolyLib.MultiVarTerm(-1.0 / d, new Tuple<char, int>[] { new Tuple<char, int>('u', 2 * pow) }));
                    }
                    // For each j, t_k^j t_{k+1}^{-j} is inserted at the generator's place. One
                    // word carries just that pair with coefficient +summation; the other also
                    // carries g_k after the pair, with -summation.
                    for (int j = 0; j < d; j++)
                    {
                        braiding12 = new List<int[]>();
                        braidingParts.Add(new List<int[]>());
                        for(int i = 0; i < splittedParts.Item1.Count; i++)
                        {
                            braiding12.Add(new int[] { splittedParts.Item1[i][0], splittedParts.Item1[i][1], splittedParts.Item1[i][2] });
                            braidingParts[braidingParts.Count - 1].Add(new int[] { splittedParts.Item1[i][0], splittedParts.Item1[i][1], splittedParts.Item1[i][2] });
                        }
                        // Negative exponents such as -j are reduced later by RemoveModDuplicates
                        // on each output word.
                        braiding12.Add(new int[] { 't', positionalIndex, j });
                        braidingParts[braidingParts.Count - 1].Add(new int[] { 't', positionalIndex, j });
                        braiding12.Add(new int[] { 't', positionalIndex + 1, -j });
                        braidingParts[braidingParts.Count - 1].Add(new int[] { 't', positionalIndex + 1, -j });
                        braidingParts[braidingParts.Count - 1].Add(new int[] { 'g', positionalIndex, 1});
                        for (int i = 0; i < splittedParts.Item2.Count; i++)
                        {
                            braiding12.Add(new int[] { splittedParts.Item2[i][0], splittedParts.Item2[i][1], splittedParts.Item2[i][2] });
                            braidingParts[braidingParts.Count - 1].Add(new int[] { splittedParts.Item2[i][0], splittedParts.Item2[i][1], splittedParts.Item2[i][2] });
                        }
                        output.Add(new Word(braiding12, summation));
                        output.Add(new Word(braidingParts[braidingParts.Count - 1], -summation));
                    }
                }
                else
                {
                    // For odd positive powers, the coefficient-1 word keeps g_k with exponent 1.
                    braiding12 = new List<int[]>();
                    for (int i = 0; i < splittedParts.Item1.Count; i++)
                    {
                        braiding12.Add(new int[] { splittedParts.Item1[i][0], splittedParts.Item1[i][1], splittedParts.Item1[i][2] });
                    }
                    braiding12.Add(new int[] { 'g', positionalIndex, 1 });
                    for (int i = 0; i < splittedParts.Item2.Count; i++)
                    {
                        braiding12.Add(new int[] { splittedParts.Item2[i][0], splittedParts.Item2[i][1], splittedParts.Item2[i][2] });
                    }
                    output.Add(new Word(braiding12, new PolyLib.Polynomial(1)));
                    // Here the terms are u^{2pow+2} - u^{2pow+1}. Example: n = 3 gives (u² - u)/d,
                    // and n = 1 gives an empty sum. The signs are swapped relative to the even
                    // case: the word without g gets -summation.
                    for (int pow = 0; pow < power / 2; pow++)
                    {
                        summation.Add(new PolyLib.MultiVarTerm(1.0 / d, new Tuple<char, int>[] { new Tuple<char, int>('u', 2 * pow + 2) }));
                        summation.Add(new PolyLib.MultiVarTerm(-1.0 / d, new Tuple<char, int>[] { new Tuple<char, int>('u', 2 * pow + 1) }));
                    }
                    for (int j = 0; j < d; j++)
                    {
                        braiding12 = new List<int[]>();
                        braidingParts.Add(new List<int[]>());
                        for (int i = 0; i < splittedParts.Item1.Count; i++)
                        {
                            braiding12.Add(new int[] { splittedParts.Item1[i][0], splittedParts.Item1[i][1], splittedParts.Item1[i][2] });
                            braidingParts[braidingParts.Count - 1].Add(new int[] { splittedParts.Item1[i][0], splittedParts.Item1[i][1], splittedParts.Item1[i][2] });
                        }
                        braiding12.Add(new int[] { 't', positionalIndex, j });
                        braidingParts[braidingParts.Count - 1].Add(new int[] { 't', positionalIndex, j });
                        braiding12.Add(new int[] { 't', positionalIndex + 1, -j });
                        braidingParts[braidingParts.Count - 1].Add(new int[] { 't', positionalIndex + 1, -j });
                        braidingParts[braidingParts.Count - 1].Add(new int[] { 'g', positionalIndex, 1 });
                        for (int i = 0; i < splittedParts.Item2.Count; i++)
                        {
                            braiding12.Add(new int[] { splittedParts.Item2[i][0], splittedParts.Item2[i][1], splittedParts.Item2[i][2] });
                            braidingParts[braidingParts.Count - 1].Add(new int[] { splittedParts.Item2[i][0], splittedParts.Item2[i][1], splittedParts.Item2[i][2] });
                        }
                        output.Add(new Word(braiding12, -summation));
                        output.Add(new Word(braidingParts[braidingParts.Count - 1], summation));
                    }
                }
            }
            else
            {
                // Even negative powers use pow < |n/2| and terms u^{-2pow-2} - u^{-2pow-1}.
                // Example: n = -2 gives (u^{-2} - u^{-1})/d.
                if (power % 2 == 0)
                {
                    braiding12 = new List<int[]>();
                    for (int i = 0; i < splittedParts.Item1.Count; i++)
                    {
                        braiding12.Add(new int[] { splittedParts.Item1[i][0], splittedParts.Item1[i][1], splittedParts.Item1[i][2] });
                    }
                    for (int i = 0; i < splittedParts.Item2.Count; i++)
                    {
                        braiding12.Add(new int[] { splittedParts.Item2[i][0], splittedParts.Item2[i][1], splittedParts.Item2[i][2] });
                    }
                    output.Add(new Word(braiding12, new PolyLib.Polynomial(1)));
                    for (int pow = 0; pow < Math.Abs(power / 2); pow++)
                    {
                        summation.Add(new PolyLib.MultiVarTerm(1.0 / d, new Tuple<char, int>[] { new Tuple<char, int>('u', -2 * pow - 2) }));
                        summation.Add(new PolyLib.MultiVarTerm(-1.0 / d, new Tuple<char, int>[] { new Tuple<char, int>('u', -2 * pow - 1) }));
                    }
                    for (int j = 0; j < d; j++)
                    {
                        braiding12 = new List<int[]>();
                        braidingParts.Add(new List<int[]>());
                        for (int i = 0; i < splittedParts.Item1.Count; i++)
                        {
                            braiding12.Add(new int[] { splittedParts.Item1[i][0], splittedParts.Item1[i][1], splittedParts.Item1[i][2] });
                            braidingParts[braidingParts.Count - 1].Add(new int[] { splittedParts.Item1[i][0], splittedParts.Item1[i][1], splittedParts.Item1[i][2] });
                        }
                        braiding12.Add(new int[] { 't', positionalIndex, j });
                        braidingParts[braidingParts.Count - 1].Add(new int[] { 't', positionalIndex, j });
                        braiding12.Add(new int[] { 't', positionalIndex + 1, -j });
                        braidingParts[braidingParts.Count - 1].Add(new int[] { 't', positionalIndex + 1, -j });
                        braidingParts[braidingParts.Count - 1].Add(new int[] { 'g', positionalIndex, 1 });
                        for (int i = 0; i < splittedParts.Item2.Count; i++)
                        {
                            braiding12.Add(new int[] { splittedParts.Item2[i][0], splittedParts.Item2[i][1], splittedParts.Item2[i][2] });
                            braidingParts[braidingParts.Count - 1].Add(new int[] { splittedParts.Item2[i][0], splittedParts.Item2[i][1], splittedParts.Item2[i][2] });
                        }
                        output.Add(new Word(braiding12, summation));
                        output.Add(new Word(braidingParts[braidingParts.Count - 1], -summation));
                    }
                }
                else
                {
                    // For odd negative powers the coefficient-1 word keeps g_k, and the sum runs
                    // to |n/2| + 1. Example: n = -1 gives (u^{-1} - u^0)/d.
                    braiding12 = new List<int[]>();
                    for (int i = 0; i < splittedParts.Item1.Count; i++)
                    {
                        braiding12.Add(new int[] { splittedParts.Item1[i][0], splittedParts.Item1[i][1], splittedParts.Item1[i][2] });
                    }
                    braiding12.Add(new int[] { 'g', positionalIndex, 1 });
                    for (int i = 0; i < splittedParts.Item2.Count; i++)
                    {
                        braiding12.Add(new int[] { splittedParts.Item2[i][0], splittedParts.Item2[i][1], splittedParts.Item2[i][2] });
                    }
                    output.Add(new Word(braiding12, new PolyLib.Polynomial(1)));
                    for (int pow = 0; pow < Math.Abs(power / 2) + 1; pow++)
                    {
                        summation.Add(new PolyLib.MultiVarTerm(1.0 / d, new Tuple<char, int>[] { new Tuple<char, int>('u', -2 * pow - 1) }));
                        summation.Add(new PolyLib.MultiVarTerm(-1.0 / d, new Tuple<char, int>[] { new Tuple<char, int>('u', -2 * pow) }));
                    }
                    for (int j = 0; j < d; j++)
                    {
                        braiding12 = new List<int[]>();
                        braidingParts.Add(new List<int[]>());
                        for (int i = 0; i < splittedParts.Item1.Count; i++)
                        {
                            braiding12.Add(new int[] { splittedParts.Item1[i][0], splittedParts.Item1[i][1], splittedParts.Item1[i][2] });
                            braidingParts[braidingParts.Count - 1].Add(new int[] { splittedParts.Item1[i][0], splittedParts.Item1[i][1], splittedParts.Item1[i][2] });
                        }
                        braiding12.Add(new int[] { 't', positionalIndex, j });
                        braidingParts[braidingParts.Count - 1].Add(new int[] { 't', positionalIndex, j });
                        braiding12.Add(new int[] { 't', positionalIndex + 1, -j });
                        braidingParts[braidingParts.Count - 1].Add(new int[] { 't', positionalIndex + 1, -j });
                        braidingParts[braidingParts.Count - 1].Add(new int[] { 'g', positionalIndex, 1 });
                        for (int i = 0; i < splittedParts.Item2.Count; i++)
                        {
                            braiding12.Add(new int[] { splittedParts.Item2[i][0], splittedParts.Item2[i][1], splittedParts.Item2[i][2] });
                            braidingParts[braidingParts.Count - 1].Add(new int[] { splittedParts.Item2[i][0], splittedParts.Item2[i][1], splittedParts.Item2[i][2] });
                        }
                        // Same sign layout as the odd positive case.
                        output.Add(new Word(braiding12, -summation));
                        output.Add(new Word(braidingParts[braidingParts.Count - 1], summation));
                    }
                }
            }
            // Each word's framing exponents are reduced by d and the word is normalized again, so
            // zero exponents produced by the reduction are dropped.
            foreach (var elem in output)
            {
                elem.RemoveModDuplicates(d);
                elem.RemoveDuplicates();
            }
            return output;
        }

        public PolyLib.Polynomial TraceYokonumaHecke(int d)
        {
            // Framing exponents are reduced by d and the word is normalized before any case is
            // tested.
            RemoveModDuplicates(d);
            RemoveDuplicates();
            var maxFramingIndexes = FindMaxIndexes(Framing);
            // framingMaxPower is the exponent of the framing element with the largest index, or 0
            // when there is no framing.
            int framingMaxPower;
            if (maxFramingIndexes.Length == 0)
            {
                framingMaxPower = 0;
            }
            else
            {
                framingMaxPower = Framing[maxFramingIndexes[0]][1];
            }
            // Yokonuma mode makes BubbleHecke merge only on one side as elements move.
            SearchCommute(FindMaxIndexes(Braiding), true);
            var maxIndexes = FindMaxIndexes(Braiding);
            // With no framing power and no braiding, only Coeff remains; with a single g^1, the
            // result is Coeff·z.
            if (framingMaxPower == 0 && Braiding.Count == 0)
            {
                return Coeff * TraceYokonumaHeckeUnit(0, false);
            }
            else if (framingMaxPower == 0 && Braiding.Count == 1 && Braiding[0][1] == 1)
            {
                return Coeff * TraceYokonumaHeckeUnit(0, true);
            }
            else if (framingMaxPower == 0 && Braiding.Count == 1 && Braiding[0][1] != 1)
            {
                return ExpOrBridge(d);
            }
            else if (framingMaxPower == 0 && maxIndexes.Length == 1 && !HasPowers(Braiding))
            {
                // A lone largest generator with every exponent equal to 1 is removed and
                // contributes z. The copy carries coefficient 1, because Coeff is applied here.
                var tempWord = new Word(Framing, Braiding, new PolyLib.Polynomial(1));
                tempWord.Braiding.RemoveAt(maxIndexes[0]);
                return (Coeff * TraceYokonumaHeckeUnit(0, true)) * tempWord.TraceYokonumaHecke(d);
            }
            else if (framingMaxPower > 0)
            {
                // startFramingIndex is k, the index of the largest framing element.
                int startFramingIndex = Framing[maxFramingIndexes[0]][0];
                bool condition = true;
                // The condition holds only when k > m + 1 for every braiding index m. Example: t_4
                // with g1 g2 passes because 4 > 3, while t_3 with g2 fails.
                for (int i = 0; i < Braiding.Count; i++)
                {
                    if (startFramingIndex <= Braiding[i][0] + 1)
                        condition = false;
                }
                // Such a framing element is removed and factored out as the letter variable of its
                // power.
                if (condition)
                {
                    var tempWord = new Word(Framing, Braiding, new PolyLib.Polynomial(1));
                    tempWord.Framing.RemoveAt(maxFramingIndexes[0]);
                    return Coeff * TraceYokonumaHeckeUnit(framingMaxPower, false) * tempWord.TraceYokonumaHecke(d);
                }
                else if (maxIndexes.Length == 1 && startFramingIndex <= Braiding[maxIndexes[0]][0] && Braiding[maxIndexes[0]][1] == 1)
                {
                    // A single largest generator g_m with exponent 1 and m ≥ k is removed and
                    // contributes z.
                    var tempWord = new Word(Framing, Braiding, new PolyLib.Polynomial(1));
                    tempWord.Braiding.RemoveAt(maxIndexes[0]);
                    return (Coeff * TraceYokonumaHeckeUnit(0, true)) * tempWord.TraceYokonumaHecke(d);
                }
                else if (maxIndexes.Length == 1 && startFramingIndex == Braiding[maxIndexes[0]][0] + 1 && Braiding[maxIndexes[0]][1] == 1)
                {
                    // When k = m + 1, g_m is removed and the framing element is carried backward
                    // over the braiding before g_m. Its index shifts at each odd-power neighbour,
                    // as in MoveFramingPart. Example: m = 2 with g1 before it gives next = 1.
                    var braiding = new List<int[]>();
                    var next = startFramingIndex - 1;
                    for (int i = maxIndexes[0] - 1; i > -1; i--)
                    {
                        if (Braiding[i][0] == next - 1 && Braiding[i][1] % 2 != 0) next--;
                        else if (Braiding[i][0] == next && Braiding[i][1] % 2 != 0) next++;
                    }
                    // The tagged list places framing entries from position 1 onward, then a
                    // framing element at index next carrying the largest framing element's
                    // exponent, then the remaining braiding.
                    for (int i = 1; i < Framing.Count; i++)
                    {
                        braiding.Add(new int[] { 't', Framing[i][0], Framing[i][1] });
                    }
                    braiding.Add(new int[] { 't', next, Framing[maxFramingIndexes[0]][1] });
                    for (int i = 0; i < Braiding.Count; i++)
                    {
                        if (i != maxIndexes[0])
                            braiding.Add(new int[] { 'g', Braiding[i][0], Braiding[i][1] });
                    }
                    // Every 't' precedes every 'g' in this list, so MoveFramingPart keeps the
                    // indexes as written.
                    var tempWord = new Word(braiding);
                    return (Coeff * TraceYokonumaHeckeUnit(0, true)) * tempWord.TraceYokonumaHecke(d);
                }
                // Any other framing configuration falls through to powers or bridges.
                return ExpOrBridge(d);
            }
            else
            {
                return ExpOrBridge(d);
            }
        }

        private PolyLib.Polynomial ExpOrBridge(int d)
        {
            // Commutes the largest generators again in Yokonuma mode before looking for powers.
            SearchCommute(FindMaxIndexes(Braiding), true);
            if (HasPowers(Braiding))
            {
                // The entry at position 0 of FindPowers' order is expanded into its 1 + 2d words.
                // All of their traces are summed and scaled by Coeff, because the summands carry
                // only the relation's coefficients.
                var posPowers = FindPowers(Braiding);
                var summands = QuadraticRelationYokonumaHecke(d, posPowers[0]);
                PolyLib.Polynomial result1 = summands[0].TraceYokonumaHecke(d);
                for (int i = 1; i < summands.Count; i++)
                    result1 += summands[i].TraceYokonumaHecke(d);
                return Coeff * result1;
            }
            // The trivial cases are tested again here, since the commuting above may have reduced
            // the word.
            var bridge = FindBridge();
            var maxFramingIndexes = FindMaxIndexes(Framing);
            int framingMaxPower;
            if (maxFramingIndexes.Length == 0)
            {
                framingMaxPower = 0;
            }
            else
            {
                framingMaxPower = Framing[maxFramingIndexes[0]][1];
            }
            if (framingMaxPower == 0 && Braiding.Count == 0)
            {
                return Coeff * TraceYokonumaHeckeUnit(0, false);
            }
            else if (framingMaxPower == 0 && Braiding.Count == 1 && Braiding[0][1] == 1)
            {
                return Coeff * TraceYokonumaHeckeUnit(0, true);
            }
            else if (bridge.Item1 == -1)
            {
                // With no bridge, a single left-to-right pass swaps adjacent generators whose
                // indexes differ by more than one, moving the larger index leftward. Each swap is
                // followed by normalization, which may shorten the list during the pass.
                var hasChange = false;
                for (int i = 1; i < Braiding.Count; i++)
                {
                    if (Braiding[i - 1][0] < Braiding[i][0] - 1)
                    {
                        var temp = Braiding[i - 1];
                        Braiding[i - 1] = Braiding[i];
                        Braiding[i] = temp;
                        RemoveDuplicates();
                        hasChange = true;
                    }
                }
                // Any swap restarts the whole trace on the changed word. If nothing moved, the
                // trace cannot be reduced further and an exception is thrown.
                if (hasChange)
                {
                    return TraceYokonumaHecke(d);
                }
                throw new Exception("The trace for this word cannot be calculated");
            }
            // The bridge is replaced on this word itself, unlike TraceHecke, which works on a
            // copy.
            ReplaceBridge(bridge.Item1, bridge.Item2);
            return TraceYokonumaHecke(d);
        }

        public override string ToString()
        {
            // Produces text such as "t2^3 g1 g2^-1": framing first, then braiding, with exponent 1
            // omitted. The coefficient is not part of the text.
            string result = "";
            for (int i = 0; i < Framing.Count; i++)
            {
                result += "t" + Framing[i][0];
                if (Framing[i][1] != 1)
                {
                    result += "^" + Framing[i][1];
                }
                result += " ";
            }
            for (int i = 0; i < Braiding.Count; i++)
            {
                result += "g" + Braiding[i][0];
                if (Braiding[i][1] != 1)
                {
                    result += "^" + Braiding[i][1];
                }
                result += " ";
            }
            // Removes the trailing space; an empty word gives an empty string.
            if(result.Length > 0)
            {
                result = result.Remove(result.Length - 1);
            }
            return result;
        }

        public int Degree()
        {
            // max starts at 0, so a word without braiding has degree -1.
            int max = 0;
            int sum = 0;
            for (int i = 0; i < Braiding.Count; i++)
            {
                if (Braiding[i][0] > max)
                {
                    max = Braiding[i][0];
                }
                sum += Braiding[i][1];
            }
            // The result is the exponent sum minus the largest index minus 1; framing is ignored.
            // Example: g1 g2 g1 gives 3 - 2 - 1 = 0.
            return sum - max - 1;
        }

        #endregion Methods
    }
}
