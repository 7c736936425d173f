/*
 * Represents a sum of complex-coefficient terms as a list of ComplexVarTerm that merges like terms
 * as they arrive. Add keeps the list tidy: it drops zero coefficients, folds a term into a stored
 * one with the same variables and exponents, and removes the pair when they cancel. The
 * constructors and every arithmetic operator build their result through Add. The operators return
 * new polynomials and leave their operands unchanged. A flag set by SetReadOnly blocks the
 * mutating list members, and ToString sorts the list so that Equals can compare two polynomials by
 * their text.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;
using System.Numerics;

namespace PolyLib
{
    public class ComplexPolynomial : IEquatable<ComplexPolynomial>, IList<ComplexVarTerm>
    {
        /// <summary>
        /// When true, Add, Clear, Remove, Insert, RemoveAt and the indexer setter throw
        /// NotSupportedException; reading, enumerating and sorting still work.
        /// </summary>
        private bool _isReadOnly;
        /// <summary>
        /// Keeps one term per set of variables and exponents as long as only Add fills it, since
        /// Add is where merging happens.
        /// </summary>
        private List<ComplexVarTerm> _terms;

        #region Constructors

        public ComplexPolynomial()
        {
            this._terms = new List<ComplexVarTerm>();
            this._isReadOnly = false;
        }

        /// <summary>
        /// A zero c leaves the polynomial empty, because Add discards zero coefficients.
        /// </summary>
        public ComplexPolynomial(Complex c)
            : this()
        {
            this.Add(new ComplexVarTerm(c));
        }

        /// <summary>
        /// Each argument is copied before Add, so merging like arguments, such as x and 2x into 3x,
        /// changes only the copies and not the caller's terms.
        /// </summary>
        public ComplexPolynomial(params ComplexVarTerm[] terms)
            : this()
        {
            for(int i = 0; i < terms.Length; i++)
                this.Add(terms[i].Copy());
        }

        /// <summary>
        /// Terms are stored as given, not copied, so when a later term merges into one of them, Add
        /// changes that object's Coefficient, which the source sequence also holds; the operators
        /// pass freshly made terms here.
        /// </summary>
        public ComplexPolynomial(IEnumerable<ComplexVarTerm> terms)
            : this()
        {
            foreach (ComplexVarTerm t in terms)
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

        public void Add(ComplexVarTerm item)
        {
            if (this.IsReadOnly)
                throw new NotSupportedException("The ComplexPolynomial is read-only.");

            // Zero-coefficient terms are dropped, so Add never stores an explicit zero.
            if (item.Coefficient != 0)
            {
                // Contains matches by variables and exponents only, because ComplexVarTerm.Equals
                // ignores the coefficient, so this finds the like term whatever its coefficient;
                // IndexOf then scans again for its position.
                if (this._terms.Contains(item))
                {
                    int index = this._terms.IndexOf(item);
                    // Exact cancellation removes the term instead of leaving a zero; for example,
                    // with 3x stored, adding -3x removes it, while adding 2x changes the stored
                    // object to 5x in place.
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
                throw new NotSupportedException("The ComplexPolynomial is read-only.");

            this._terms.Clear();
        }

        /// <summary>
        /// Matches by variables and exponents only, so Contains(5x) is true when 2x is stored.
        /// </summary>
        public bool Contains(ComplexVarTerm item)
        {
            return this._terms.Contains(item);
        }
        
        /// <summary>
        /// Writes copies, so changing the array's terms leaves this polynomial unchanged; the
        /// checks above run first, so a short array throws before anything is written.
        /// </summary>
        public void CopyTo(ComplexVarTerm[] array, int arrayIndex)
        {
            if (array == null)
                throw new ArgumentNullException("array", "array is null");

            if (arrayIndex < 0)
                throw new ArgumentOutOfRangeException("arrayIndex", arrayIndex,
                    "arrayIndex is less than 0");

            if (array.Length - arrayIndex < this._terms.Count)
                throw new ArgumentException("The number of elements in the source ComplexPolynomial is greater than "
                    + "the available space from arrayIndex to the end of the destination array.");

            for (int i = 0; i < this._terms.Count; i++)
                array[arrayIndex + i] = this._terms[i].Copy();
        }

        /// <summary>
        /// Removes the first term with the same variables and exponents, whatever its coefficient,
        /// and returns false when none matches.
        /// </summary>
        public bool Remove(ComplexVarTerm item)
        {
            if (this.IsReadOnly)
                throw new NotSupportedException("The ComplexPolynomial is read-only.");
            
            return this._terms.Remove(item);
        }

        #endregion
        
        #region IEnumerable Interface
        
        /// <summary>
        /// Yields the stored term objects themselves, so their Coefficient and Variables can still
        /// be changed while the polynomial is read-only.
        /// </summary>
        public IEnumerator<ComplexVarTerm> GetEnumerator()
        {
            return this._terms.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
        
        #endregion

        #region IList Interface

        public ComplexVarTerm this[int index]
        {
            get { return _terms[index]; }
            set
            {
                if (this.IsReadOnly)
                    throw new NotSupportedException("The ComplexPolynomial is read-only.");

                // Setting a zero-coefficient term removes the entry at that index instead of
                // storing it, and an index out of range is then ignored rather than throwing.
                if (value.Coefficient != Complex.Zero)
                    this._terms[index] = value;
                else
                {
                    if (index > -1 && index < _terms.Count)
                        this._terms.RemoveAt(index);
                }
            }
        }
        
        /// <summary>
        /// Finds by variables and exponents only, ignoring the coefficient.
        /// </summary>
        public int IndexOf(ComplexVarTerm item)
        {
            return this._terms.IndexOf(item);
        }

        public void Insert(int index, ComplexVarTerm item)
        {
            if (this.IsReadOnly)
                throw new NotSupportedException("The ComplexPolynomial is read-only.");

            // Insert does not merge like terms.
            this._terms.Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            if (this.IsReadOnly)
                throw new NotSupportedException("The ComplexPolynomial is read-only.");

            this._terms.RemoveAt(index);
        }

        #endregion

        /// <summary>
        /// Compares the output of ToString, which sorts first, so term order does not matter and x
        /// + 1 equals 1 + x; a null p throws NullReferenceException.
        /// </summary>
        public bool Equals(ComplexPolynomial p)
        {
            return this.ToString() == p.ToString();
        }

        /// <summary>
        /// Multiplies every term of p1 by every term of p2 and lets the constructor's Add merge
        /// like products. Example: (x + 1)(x - 1) yields x^2, -x, x and -1; the x meets the stored
        /// -x with the opposite coefficient and is removed, leaving x^2 and -1.
        /// </summary>
        public static ComplexPolynomial operator *(ComplexPolynomial p1, ComplexPolynomial p2)
        {
            // An empty polynomial is zero, so a product with it is the empty polynomial.
            if (p1._terms.Count == 0 || p2._terms.Count == 0)
                return new ComplexPolynomial();

            List<ComplexVarTerm> terms = new List<ComplexVarTerm>();

            foreach (ComplexVarTerm t1 in p1._terms)
            {
                foreach (ComplexVarTerm t2 in p2._terms)
                    terms.Add(t1 * t2);
            }

            return new ComplexPolynomial(terms);
        }

        /// <summary>
        /// Scales every term by t, so an empty p gives an empty result; each product is a new term,
        /// so p keeps its own terms.
        /// </summary>
        public static ComplexPolynomial operator *(ComplexPolynomial p, ComplexVarTerm t)
        {
            List<ComplexVarTerm> terms = new List<ComplexVarTerm>();

            foreach (ComplexVarTerm t1 in p._terms)
                terms.Add(t1 * t);

            return new ComplexPolynomial(terms);
        }

        public static ComplexPolynomial operator *(ComplexVarTerm t, ComplexPolynomial p)
        {
            return p * t;
        }

        /// <summary>
        /// With c zero, every product has a zero coefficient and Add drops it, so p * 0 is empty.
        /// </summary>
        public static ComplexPolynomial operator *(ComplexPolynomial p, Complex c)
        {
            List<ComplexVarTerm> terms = new List<ComplexVarTerm>();

            foreach (ComplexVarTerm t1 in p._terms)
                terms.Add(t1 * c);

            return new ComplexPolynomial(terms);
        }

        public static ComplexPolynomial operator *(Complex c, ComplexPolynomial p)
        {
            return p * c;
        }

        /// <summary>
        /// Both sides are copied because Add merges by changing a stored term's Coefficient;
        /// without the copies, x + 2x would turn p1's own x into 3x.
        /// </summary>
        public static ComplexPolynomial operator +(ComplexPolynomial p1, ComplexPolynomial p2)
        {
            List<ComplexVarTerm> terms = new List<ComplexVarTerm>();
            
            foreach (ComplexVarTerm t1 in p1._terms)
                terms.Add(t1.Copy());

            foreach (ComplexVarTerm t2 in p2._terms)
                terms.Add(t2.Copy());

            return new ComplexPolynomial(terms);
        }

        /// <summary>
        /// A term like one in p merges with it, so (x + 1) + 2x gives 3x + 1, and a term that
        /// exactly cancels removes it.
        /// </summary>
        public static ComplexPolynomial operator +(ComplexPolynomial p, ComplexVarTerm t)
        {
            List<ComplexVarTerm> terms = new List<ComplexVarTerm>();

            foreach (ComplexVarTerm t1 in p._terms)
                terms.Add(t1.Copy());

            terms.Add(t.Copy());

            return new ComplexPolynomial(terms);
        }

        public static ComplexPolynomial operator +(ComplexVarTerm t, ComplexPolynomial p)
        {
            return p + t;
        }

        /// <summary>
        /// c becomes a term with no variables, so it folds into the constant term, since all
        /// constants share the empty variable text, or it creates one; a zero c changes nothing.
        /// </summary>
        public static ComplexPolynomial operator +(ComplexPolynomial p, Complex c)
        {
            List<ComplexVarTerm> terms = new List<ComplexVarTerm>();

            foreach (ComplexVarTerm t1 in p._terms)
                terms.Add(t1.Copy());

            terms.Add(new ComplexVarTerm(c));

            return new ComplexPolynomial(terms);
        }

        public static ComplexPolynomial operator +(Complex c, ComplexPolynomial p)
        {
            return p + c;
        }

        /// <summary>
        /// Negates each term into a new one, so p keeps its terms.
        /// </summary>
        public static ComplexPolynomial operator -(ComplexPolynomial p)
        {
            List<ComplexVarTerm> terms = new List<ComplexVarTerm>();

            foreach (ComplexVarTerm t in p._terms)
                terms.Add(-t.Copy());

            return new ComplexPolynomial(terms);
        }

        /// <summary>
        /// Written as addition of the negation, so p - p ends empty: each term meets its exact
        /// negative in Add.
        /// </summary>
        public static ComplexPolynomial operator -(ComplexPolynomial p1, ComplexPolynomial p2)
        {
            return p1 + (-p2);
        }

        public static ComplexPolynomial operator -(ComplexPolynomial p, ComplexVarTerm t)
        {
            return p + (-t);
        }

        public static ComplexPolynomial operator -(ComplexVarTerm t, ComplexPolynomial p)
        {
            return (-p) + t;
        }

        /// <summary>
        /// Negates c as a Complex, then adds it as a constant term, as p + c does.
        /// </summary>
        public static ComplexPolynomial operator -(ComplexPolynomial p1, Complex c)
        {
            return p1 + (-c);
        }

        public static ComplexPolynomial operator -(Complex c, ComplexPolynomial p)
        {
            // Computes c - p as (-p) + c.
            return (-p) + c;
        }
        
        public override string ToString()
        {
            // Sorting the stored list means printing changes the term order of this instance, even
            // when it is read-only.
            this.Sort();
            StringBuilder s = new StringBuilder();

            // An empty polynomial prints as the empty string.
            if (this._terms.Count == 0)
                return s.ToString();

            s.Append(this._terms[0].ToString());
            // Every later term is joined with " + " whatever its sign; the sign stays inside each
            // term's coefficient text.
            for (int i = 1; i < this._terms.Count; i++)
            {
                s.Append(" + " + this._terms[i].ToString());
            }

            return s.ToString();
        }

        /// <summary>
        /// Creates a deep copy of the ComplexPolynomial.
        /// </summary>
        /// <returns></returns>
        public ComplexPolynomial Copy()
        {
            // Fills _terms directly, skipping Add, so the list is copied as it stands, including
            // any terms placed by Insert or the setter; the copy starts writable whatever this
            // instance's flag is.
            ComplexPolynomial newPoly = new ComplexPolynomial();

            foreach (ComplexVarTerm t in this._terms)
                newPoly._terms.Add(t.Copy());

            return newPoly;
        }
        
        /// <summary>
        /// Sorts the variables in the current ComplexPolynomial.
        /// </summary>
        public void Sort()
        {
            // Orders terms by ComplexVarTerm.CompareTo, letters first and then exponent text; a
            // constant has an empty letter string and sorts first, giving for example 1, x, x^2, x
            // y.
            this._terms.Sort();
        }

        /// <summary>
        /// This is non-standard IList behavior, but needed to allow the ComplexPolynomial class to set itself to read-only
        /// without the overhead of an additional class.
        /// </summary>
        /// <param name="readOnly"></param>
        public void SetReadOnly(bool readOnly)
        {
            // Can be turned back off at any time; Copy and operator results never inherit it.
            _isReadOnly = readOnly;
        }
    }
}
