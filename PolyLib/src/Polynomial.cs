/*
 * Represents a sum of MultiVarTerm terms with double coefficients, held in a list that merges like
 * terms as they arrive. Add drops zero coefficients, folds a term into a stored one that
 * MultiVarTerm's equality matches by adding to its Coefficient, and removes the pair when they
 * cancel exactly. Constructors and operators build their results through Add. Multiplication has a
 * shortcut for a single constant factor, and ToString and ToStringMaple sort the list before
 * writing it out. A flag set by SetReadOnly blocks the mutating list members.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;

namespace PolyLib
{
    public class Polynomial : IEquatable<Polynomial>, IList<MultiVarTerm>
    {
        /// <summary>
        /// When true, Add, Clear, Remove, Insert, RemoveAt and the indexer setter throw
        /// NotSupportedException; copies and operator results start with it false.
        /// </summary>
        private bool _isReadOnly;
        private List<MultiVarTerm> _terms;

        #region Constructors

        public Polynomial()
        {
            this._terms = new List<MultiVarTerm>();
            this._isReadOnly = false;
        }

        /// <summary>
        /// A zero c leaves the polynomial empty, because Add discards zero coefficients.
        /// </summary>
        public Polynomial(double c)
            : this()
        {
            this.Add(new MultiVarTerm(c));
        }

        /// <summary>
        /// Each argument is copied before Add, so merging changes only the copies and not the
        /// caller's terms.
        /// </summary>
        public Polynomial(params MultiVarTerm[] terms)
            : this()
        {
            for (int i = 0; i < terms.Length; i++)
                this.Add(terms[i].Copy());
        }

        /// <summary>
        /// Terms are stored as given, so a later merge in Add changes the Coefficient of an object
        /// that the source sequence also holds.
        /// </summary>
        public Polynomial(IEnumerable<MultiVarTerm> terms)
            : this()
        {
            foreach (MultiVarTerm t in terms)
                this.Add(t);
        }

        #endregion

        #region ICollection Interface

        public int Count
        {
            get { return this._terms.Count; }
        }

        public bool IsReadOnly
        {
            get { return this._isReadOnly; }
        }

        /// <summary>
        /// If this MultiVarTerm doesn't already exist in the collection, then it is just added to _terms.
        /// However, if it does exist, then we add the new coefficients to the existing coefficients of the object
        /// in _terms.
        /// </summary>
        /// <param name="item">The object to add to this ICollection.</param>
        public void Add(MultiVarTerm item)
        {
            if (this.IsReadOnly)
                throw new NotSupportedException("The Polynomial is read-only.");

            // Zero-coefficient terms never enter the list through Add.
            if (item.Coefficient != 0)
            {
                // Contains and IndexOf use MultiVarTerm's equality to find the like term, scanning
                // the list twice.
                if (this._terms.Contains(item))
                {
                    int index = this._terms.IndexOf(item);
                    // Cancellation needs an exact double match, so coefficients that differ only
                    // by rounding leave a tiny nonzero term; for example, a stored 0.1 merged with
                    // 0.2, then -0.3, leaves about 5.6e-17.
                    if (this._terms[index].Coefficient == -item.Coefficient)
                        this._terms.RemoveAt(index);
                    else
                        this._terms[index].Coefficient += item.Coefficient;
                }
                else
                     this._terms.Add(item);
            }
        }

        public void Clear()
        {
            if (this.IsReadOnly)
                throw new NotSupportedException("The Polynomial is read-only.");

            this._terms.Clear();
        }

        public bool Contains(MultiVarTerm item)
        {
            return this._terms.Contains(item);
        }
        
        /// <summary>
        /// Writes each term's Copy() into array from arrayIndex on; the checks above run first, so
        /// a short array throws before anything is written.
        /// </summary>
        public void CopyTo(MultiVarTerm[] array, int arrayIndex)
        {
            if (array == null)
                throw new ArgumentNullException("array", "array is null");

            if (arrayIndex < 0)
                throw new ArgumentOutOfRangeException("arrayIndex", arrayIndex,
                    "arrayIndex is less than 0");

            if (array.Length - arrayIndex < this._terms.Count)
                throw new ArgumentException("The number of elements in the source Polynomial is greater than "
                    + "the available space from arrayIndex to the end of the destination array.");

            for (int i = 0; i < this._terms.Count; i++)
                array[arrayIndex + i] = this._terms[i].Copy();
        }

        /// <summary>
        /// Removes the first term that MultiVarTerm's equality matches and returns false when none
        /// does.
        /// </summary>
        public bool Remove(MultiVarTerm item)
        {
            if (this.IsReadOnly)
                throw new NotSupportedException("The Polynomial is read-only.");
            
            return this._terms.Remove(item);
        }

        #endregion
        
        #region IEnumerable Interface
        
        /// <summary>
        /// Yields the stored term objects, which stay changeable even while the polynomial is
        /// read-only.
        /// </summary>
        public IEnumerator<MultiVarTerm> GetEnumerator()
        {
            return this._terms.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
        
        #endregion

        #region IList Interface

        public MultiVarTerm this[int index]
        {
            get { return _terms[index]; }
            // Unlike ComplexPolynomial, this setter stores zero-coefficient terms.
            set
            {
                if (this.IsReadOnly)
                    throw new NotSupportedException("The Polynomial is read-only.");

                _terms[index] = value;
            }
        }
        
        public int IndexOf(MultiVarTerm item)
        {
            return this._terms.IndexOf(item);
        }

        public void Insert(int index, MultiVarTerm item)
        {
            if (this.IsReadOnly)
                throw new NotSupportedException("The Polynomial is read-only.");

            // Insert does not merge like terms.
            this._terms.Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            if (this.IsReadOnly)
                throw new NotSupportedException("The Polynomial is read-only.");

            this._terms.RemoveAt(index);
        }

        #endregion

        /// <summary>
        /// Compares the output of ToString, which sorts both sides first; a null p throws
        /// NullReferenceException.
        /// </summary>
        public bool Equals(Polynomial p)
        {
            return this.ToString() == p.ToString();
        }

        public static Polynomial operator *(Polynomial p1, Polynomial p2)
        {
            
            // A single constant factor skips the double loop: a coefficient of exactly 1 returns
            // the other operand itself, not a copy, so changing the result changes that operand,
            // and any other constant scales it.
            if (p1._terms.Count == 1 && p1[0].Variables.Count == 0)
                if (p1[0].Coefficient == 1)
                    return p2;
                else
                    return p1[0].Coefficient * p2;

            // Checked only after p1, so when both sides are single constants, p1's branch decides
            // and the result is p1's coefficient times p2.
            if (p2._terms.Count == 1 && p2[0].Variables.Count == 0)
                if (p2[0].Coefficient == 1)
                    return p1;
                else
                    return p2[0].Coefficient * p1;

            // An empty polynomial is zero, so a product with it is the empty polynomial.
            if (p1._terms.Count == 0 || p2._terms.Count == 0)
                return new Polynomial();

            // Each product goes through Add, so like products merge as they arrive and exact
            // cancellations disappear.
            Polynomial retPoly = new Polynomial();

            foreach (MultiVarTerm t1 in p1._terms)
            {
                foreach (MultiVarTerm t2 in p2._terms)
                    retPoly.Add(t1 * t2);
            }

            return retPoly;
        }

        /// <summary>
        /// Scales every term by t, so an empty p gives an empty result.
        /// </summary>
        public static Polynomial operator *(Polynomial p, MultiVarTerm t)
        {
            Polynomial retPoly = new Polynomial();

            foreach (MultiVarTerm t1 in p._terms)
                retPoly.Add(t1 * t);

            return retPoly;
        }

        public static Polynomial operator *(MultiVarTerm t, Polynomial p)
        {
            return p * t;
        }

        /// <summary>
        /// Each term is multiplied by c and passed through Add, which drops any product whose
        /// coefficient is zero.
        /// </summary>
        public static Polynomial operator *(Polynomial p, double c)
        {
            Polynomial retPoly = new Polynomial();

            foreach (MultiVarTerm t1 in p._terms)
                retPoly.Add(t1 * c);

            return retPoly;
        }

        public static Polynomial operator *(double c, Polynomial p)
        {
            return p * c;
        }

        /// <summary>
        /// Both operands are copied because Add merges by adding to a stored term's Coefficient;
        /// adding the operands' own objects would let that merge change p1 or p2.
        /// </summary>
        public static Polynomial operator +(Polynomial p1, Polynomial p2)
        {
            Polynomial retPoly = new Polynomial();

            foreach (MultiVarTerm t1 in p1._terms)
                retPoly.Add(t1.Copy());

            foreach (MultiVarTerm t2 in p2._terms)
                retPoly.Add(t2.Copy());

            return retPoly;
        }

        public static Polynomial operator +(Polynomial p, MultiVarTerm t)
        {
            Polynomial retPoly = new Polynomial();

            foreach (MultiVarTerm t1 in p._terms)
                retPoly.Add(t1.Copy());

            retPoly.Add(t.Copy());

            return retPoly;
        }

        public static Polynomial operator +(MultiVarTerm t, Polynomial p)
        {
            return p + t;
        }

        /// <summary>
        /// c becomes a new MultiVarTerm and goes through Add like any other term.
        /// </summary>
        public static Polynomial operator +(Polynomial p, double c)
        {
            Polynomial retPoly = new Polynomial();

            foreach (MultiVarTerm t1 in p._terms)
                retPoly.Add(t1.Copy());

            retPoly.Add(new MultiVarTerm(c));

            return retPoly;
        }

        public static Polynomial operator +(double c, Polynomial p)
        {
            return p + c;
        }

        /// <summary>
        /// Negates a copy of each term, so p keeps its own terms.
        /// </summary>
        public static Polynomial operator -(Polynomial p)
        {
            Polynomial retPoly = new Polynomial();

            foreach (MultiVarTerm t in p._terms)
                retPoly.Add(-t.Copy());

            return retPoly;
        }

        /// <summary>
        /// Written as addition of the negation, so it shares the merging and exact cancellation of
        /// +.
        /// </summary>
        public static Polynomial operator -(Polynomial p1, Polynomial p2)
        {
            return p1 + (-p2);
        }

        public static Polynomial operator -(Polynomial p, MultiVarTerm t)
        {
            return p + (-t);
        }

        public static Polynomial operator -(MultiVarTerm t, Polynomial p)
        {
            return (-p) + t;
        }

        public static Polynomial operator -(Polynomial p1, double c)
        {
            return p1 + (-c);
        }

        public static Polynomial operator -(double c, Polynomial p)
        {
            // Computes c - p as (-p) + c.
            return (-p) + c;
        }
        
        public override string ToString()
        {
            // Sorts the stored list in place, so printing changes this instance's term order even
            // when it is read-only.
            Sort();
            StringBuilder s = new StringBuilder();
            bool first = true;
            for (int i = 0; i < _terms.Count; i++ )
            {
                // " + " goes only before later terms with a positive coefficient; negative and
                // zero terms are appended with no separator, so their own text carries any sign.
                // Math.Sign throws ArithmeticException on a NaN coefficient.
                if (Math.Sign(_terms[i].Coefficient) == 1 && !first)
                {
                    s.Append(" + ");
                }
                first = false;
                s.Append(_terms[i].ToString());
            } 

            return s.ToString();
        }

        public string ToStringMaple()
        {
            // Sorts in place like ToString, then writes each term's ToStringMaple with the same
            // separator rule; the replacement afterwards changes every comma in the text.
            Sort();
            StringBuilder s = new StringBuilder();
            bool first = true;
            for(int i =0; i< _terms.Count; i++)
            {
                if (Math.Sign(_terms[i].Coefficient) == 1 && !first)
                {
                    s.Append(" + ");
                }
                first = false;
                s.Append(_terms[i].ToStringMaple());
                
            }
            s.Replace(',', '.'); // maple uses periods for decimals, not commas
            return s.ToString();
        }

        /// <summary>
        /// Creates a deep copy of the Polynomial.
        /// </summary>
        /// <returns></returns>
        public Polynomial Copy()
        {
            // Fills _terms directly, skipping Add, so the list is copied as it stands, including
            // any unmerged terms placed by Insert or the setter; the copy starts writable.
            Polynomial newPoly = new Polynomial();

            foreach (MultiVarTerm t in this._terms)
                newPoly._terms.Add(t.Copy());

            return newPoly;
        }
        
        /// <summary>
        /// Sorts the variables in the current Polynomial.
        /// </summary>
        public void Sort()
        {
            // Orders terms by MultiVarTerm's default comparison, the one List.Sort uses.
            this._terms.Sort();
        }

        /// <summary>
        /// This is non-standard IList behavior, but needed to allow the Polynomial class to set itself to read-only
        /// without the overhead of an additional class.
        /// </summary>
        /// <param name="readOnly"></param>
        public void SetReadOnly(bool readOnly)
        {
            // Can be switched back off; Copy and operator results do not inherit it.
            _isReadOnly = readOnly;
        }
    }
}
