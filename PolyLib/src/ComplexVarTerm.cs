/*
 * Models one monomial: a complex coefficient times letters raised to integer exponents, held in a
 * SortedDictionary so the letters come out in order. The constructors drop zero exponents, and
 * drop every variable when the coefficient is zero. Equality and sorting look only at the text of
 * letters and exponents, which lets a polynomial treat 2x and 5x as like terms. Multiplication
 * adds exponents and discards those that reach zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Numerics;

namespace PolyLib
{
    public class ComplexVarTerm : IEquatable<ComplexVarTerm>, IComparable<ComplexVarTerm>
    {
        /// <summary>
        /// Maps each letter to its exponent; the order by letter fixes the text that
        /// ToStringOnlyVar, ToStringOnlyExp and ToString produce.
        /// </summary>
        public SortedDictionary<char, int> Variables { get; set; }
        public System.Numerics.Complex Coefficient { get; set; }
        
        public ComplexVarTerm(System.Numerics.Complex coeff)
        {
            this.Variables = new SortedDictionary<char, int>();
            this.Coefficient = coeff;
        }

        /// <summary>
        /// Copies the nonzero entries of var rather than keeping the dictionary, so later changes
        /// to var do not reach this term.
        /// </summary>
        public ComplexVarTerm(SortedDictionary<char, int> var, System.Numerics.Complex coeff)
            : this(coeff)
        {
            if (coeff != 0)
            {
                foreach (char c in var.Keys)
                {
                    if (var[c] != 0)
                        this.Variables.Add(c, var[c]);
                }
            }
        }

        /// <summary>
        /// A letter repeated in exp makes SortedDictionary.Add throw ArgumentException.
        /// </summary>
        public ComplexVarTerm(System.Numerics.Complex coeff, params Tuple<char, int>[] exp)
            : this(coeff)
        {
            if (coeff != 0)
            {
                for (int i = 0; i < exp.Length; i++)
                {
                    if (exp[i].Item2 != 0)
                        this.Variables.Add(exp[i].Item1, exp[i].Item2);
                }
            }
        }

        public ComplexVarTerm(System.Numerics.Complex coeff, char c, int exp)
            : this(coeff, new Tuple<char,int>(c, exp))
        {

        }


        /// <summary>
        /// Ignores the coefficient, so 2x equals 5x; ComplexPolynomial's Add relies on this to find
        /// like terms.
        /// </summary>
        public bool Equals(ComplexVarTerm t)
        {
            return (this.CompareTo(t) == 0);
        }

        public int CompareTo(ComplexVarTerm t)
        {
            // This compares the variable letters first and then the exponents, written apart, as
            // strings, so exponents compare by their text; for example "12" sorts before "2".
            int comp = this.ToStringOnlyVar().CompareTo(t.ToStringOnlyVar());

            // Example: x^2 y against x y^3 has the letters "xy" on both sides, so the exponent
            // texts "2 1" and "1 3" decide and x y^3 comes first.
            if (comp == 0)
                return this.ToStringOnlyExp().CompareTo(t.ToStringOnlyExp());
            else
                return comp;
        }


        /// <summary>
        /// When either side has no variables, the result only scales the coefficient, and the
        /// constructor copies the other side's variables, dropping them all if the product
        /// coefficient is zero.
        /// </summary>
        public static ComplexVarTerm operator *(ComplexVarTerm t1, ComplexVarTerm t2)
        {
            if (t1.Variables.Count == 0)
                return new ComplexVarTerm(t2.Variables, t1.Coefficient * t2.Coefficient);
            if (t2.Variables.Count == 0)
                return new ComplexVarTerm(t1.Variables, t1.Coefficient * t2.Coefficient);

            // Starts from a copy of t1's variables, so neither operand's dictionary is changed.
            ComplexVarTerm retTerm = new ComplexVarTerm(t1.Variables, t1.Coefficient * t2.Coefficient);

            foreach (char c in t2.Variables.Keys)
            {
                // Exponents of a shared variable are added, so x^2 times x^3 gives x^5.
                if (retTerm.Variables.ContainsKey(c))
                    retTerm.Variables[c] += t2.Variables[c];
                else
                    retTerm.Variables.Add(c, t2.Variables[c]);
            }
            // Only keys from t2 can have reached zero by summing, for example x times x^-1.
            // Dropping them keeps a term equal to its constant.
            foreach (char c in t2.Variables.Keys)
            {
                if (retTerm.Variables[c] == 0)
                    retTerm.Variables.Remove(c);
            }
            return retTerm;
        }

        public static ComplexVarTerm operator *(ComplexVarTerm t, System.Numerics.Complex c)
        {
            return new ComplexVarTerm(t.Variables, t.Coefficient * c);
        }

        public static ComplexVarTerm operator *(System.Numerics.Complex c, ComplexVarTerm t)
        {
            return t * c;
        }

        public static ComplexVarTerm operator -(ComplexVarTerm t)
        {
            return new ComplexVarTerm(t.Variables, -t.Coefficient);
        }

        /// <summary>
        /// Changes this term in place, unlike the operators, which return new terms.
        /// </summary>
        public void AddToCoeff(System.Numerics.Complex c)
        {
            this.Coefficient += c;
        }

        public override string ToString()
        {
            // Writes the coefficient, then each letter in order, space-separated, with ^exponent
            // unless the exponent is 1, for example the coefficient followed by x^2 y.
            StringBuilder s = new StringBuilder();

            s.Append(this.Coefficient);

            foreach (KeyValuePair<char, int> v in this.Variables)
            {
                if (s.Length > 0)
                    s.Append(" ");
                s.Append(v.Key.ToString());
                if (v.Value != 1)
                    s.Append("^" + v.Value);
            }
            return s.ToString();
        }

        /// <summary>
        /// Concatenates the letters in key order, so x^2 y gives "xy" and a constant gives the
        /// empty string.
        /// </summary>
        public string ToStringOnlyVar()
        {
            StringBuilder s = new StringBuilder();
            foreach (KeyValuePair<char, int> v in this.Variables)
            {
                s.Append(v.Key.ToString());
            }
            return s.ToString();
        }

        /// <summary>
        /// Lists the exponents in letter order separated by spaces, so x^2 y gives "2 1".
        /// </summary>
        public string ToStringOnlyExp()
        {
            StringBuilder s = new StringBuilder();
            foreach (KeyValuePair<char, int> v in this.Variables)
            {
                if (s.Length > 0)
                    s.Append(" ");
                s.Append(v.Value);
            }
            return s.ToString();
        }

        /// <summary>
        /// Creates a new intance of ComplexVarTerm and copies all variable values to the new term.
        /// </summary>
        /// <returns></returns>
        public ComplexVarTerm Copy()
        {
            // Builds a new dictionary with the same entries; the coefficient is a Complex struct,
            // so assignment copies it.
            ComplexVarTerm newTerm = new ComplexVarTerm(this.Coefficient);

            foreach (char c in this.Variables.Keys)
                newTerm.Variables.Add(c, this.Variables[c]);

            return newTerm;
        }
    }
}
