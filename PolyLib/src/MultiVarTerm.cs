/*
 * Represents one monomial: a real coefficient times letters raised to integer exponents. The
 * constructors drop zero exponents, and they drop every variable when the coefficient is zero.
 * Multiplication adds the exponents of shared letters and removes any that cancel to zero.
 * Equality and ordering are built from the string forms of the sorted letters and their exponents,
 * so they treat terms with the same powers as equal whatever their coefficients. The two text
 * forms put a leading " - " on negative terms so that terms can be joined into a sum.
 */
using System;
using System.Numerics;
using System.Collections.Generic;

namespace PolyLib
{
    public class MultiVarTerm: IEquatable<MultiVarTerm>, IComparable<MultiVarTerm>
    {
        /// <summary>
        /// Maps each letter to its exponent. The sorted keys give the fixed letter order that the
        /// string forms and CompareTo depend on.
        /// </summary>
        public SortedDictionary<char, int> Variables;

        public double Coefficient;

        public MultiVarTerm(double coeff = 1.0)
        {
            Variables = new SortedDictionary<char,int>();
            Coefficient = coeff;
        }

        public MultiVarTerm(SortedDictionary<char, int> var, double coeff = 1.0) : this(coeff)
        {
            // A zero coefficient keeps the term free of variables, so a zero term prints with no
            // letters.
            if (coeff != 0)
                foreach (char c in var.Keys)
                    if (var[c] != 0)
                        Variables.Add(c, var[c]);

        }

        /// <summary>
        /// SortedDictionary.Add throws if the same letter appears twice in exp.
        /// </summary>
        public MultiVarTerm(double coeff = 1.0, params Tuple<char, int>[] exp) : this(coeff)
        {
            if (coeff != 0)
                for (int i = 0; i < exp.Length; ++i)
                    if (exp[i].Item2 != 0)
                        Variables.Add(exp[i].Item1, exp[i].Item2);
        }

        public MultiVarTerm(double coeff, char c, int exp) : this(coeff, new Tuple<char, int>(c, exp))
        {
        }

        public bool Equals(MultiVarTerm t)
        {
            return CompareTo(t) == 0;
        }

        /// <summary>
        /// Ordering ignores the coefficient: terms compare first by the sorted variable letters,
        /// then by the exponents written apart, so 2xy and -5xy are equal here while x y^12 and
        /// x^11 y^2 are not.
        /// </summary>
        public int CompareTo(MultiVarTerm t)
        {
            int comp = ToStringOnlyVar().CompareTo(t.ToStringOnlyVar());
            if (comp == 0) return ToStringOnlyExp().CompareTo(t.ToStringOnlyExp());
            else return comp;
        }

        public static MultiVarTerm operator *(MultiVarTerm t1, MultiVarTerm t2)
        {
            // With no variables on one side, the other side's exponents are copied unchanged and
            // only the coefficients multiply.
            if (t1.Variables.Count == 0)
                return new MultiVarTerm(t2.Variables, t1.Coefficient * t2.Coefficient);
            if (t2.Variables.Count == 0)
                return new MultiVarTerm(t1.Variables, t1.Coefficient * t2.Coefficient);
            // The constructor copies t1's nonzero exponents into a new dictionary, so t1 is not
            // changed.
            MultiVarTerm ret = new MultiVarTerm(t1.Variables, t1.Coefficient * t2.Coefficient);
            foreach (char c in t2.Variables.Keys)
                if (ret.Variables.ContainsKey(c))
                    ret.Variables[c] = ret.Variables[c] + t2.Variables[c];
                else ret.Variables.Add(c, t2.Variables[c]);
            // Only letters from t2 can have summed to zero, because t1's exponents were already
            // nonzero. For example, 3x^2y * 2x^-2z gives x^0, so x is removed and the result is
            // 6yz.
            foreach (char c in t2.Variables.Keys)
                if (ret.Variables[c] == 0)
                    ret.Variables.Remove(c);
            return ret;
        }

        public static MultiVarTerm operator *(MultiVarTerm t, double c)
        {
            return new MultiVarTerm(t.Variables, t.Coefficient * c);
        }

        public static MultiVarTerm operator *(double c, MultiVarTerm t)
        {
            return t * c;
        }

        public static MultiVarTerm operator -(MultiVarTerm t)
        {
            return new MultiVarTerm(t.Variables, -t.Coefficient);
        }

        /// <summary>
        /// The variables are kept even if the sum reaches zero.
        /// </summary>
        public void AddToCoeff(double c)
        {
            Coefficient += c;
        }

        public override string ToString()
        {
            System.Text.StringBuilder ret = new System.Text.StringBuilder();
            // -1 times x gives " -" followed by " x", which reads " - x", while -3x^2 gives " - 3
            // x^2".
            if (Coefficient < 0)
            {
                if (Coefficient == -1 && Variables.Count == 0)
                {
                    ret.Append(" - 1");
                    return ret.ToString();
                }
                if (Coefficient == -1 && Variables.Count > 0)
                    ret.Append(" -");
                else
                    ret.Append(" - " + -Coefficient);
            }
            else
            {
                // A coefficient of 1 is written only for a constant term, and a zero coefficient
                // writes no number.
                if (Coefficient > 0 && (Coefficient != 1 || Variables.Count == 0))
                    ret.Append(Coefficient);
            }
            foreach (System.Collections.Generic.KeyValuePair<char, int> p in Variables)
            {
                if (ret.Length > 0)
                    ret.Append(" ");
                ret.Append(p.Key.ToString());
                if (p.Value != 1)
                    ret.Append("^" + p.Value);

            }
            return ret.ToString();
        }

        /// <summary>
        /// Same sign rules as ToString. Here factors are joined with '*', and exponents are wrapped
        /// in parentheses.
        /// </summary>
        public string ToStringMaple()
        {
            System.Text.StringBuilder ret = new System.Text.StringBuilder();
            if (Coefficient < 0)
            {
                if (Coefficient == -1 && Variables.Count == 0)
                {
                    ret.Append(" - 1");
                    return ret.ToString();
                }
                if (Coefficient == -1 && Variables.Count > 0)
                    ret.Append(" -");
                else
                    ret.Append(" - " + -Coefficient);
            }
            else
            {
                if (Coefficient > 0 && (Coefficient != 1 || Variables.Count == 0))
                    ret.Append(Coefficient);
            }
            foreach (System.Collections.Generic.KeyValuePair<char, int> p in Variables)
            {
                // No '*' goes straight after a bare minus sign. For example, -1 times B^2 gives "
                // -x[2]^(2)", and -3 times B^2 gives " - 3*x[2]^(2)".
                if (ret.Length > 0 && ret[ret.Length - 1] != '-')
                    ret.Append("*");
                // Upper-case letters become indexed names, with 'A' as x[1] and 'Z' as x[26].
                // Other characters are kept as they are.
                if (p.Key >= 'A' && p.Key <= 'Z')
                    ret.Append("x[" + (p.Key - 'A' + 1).ToString() + "]");
                else ret.Append(p.Key.ToString());
                if (p.Value != 1)
                    ret.Append("^(" + p.Value + ")");
            }
            return ret.ToString();
        }

        public string ToStringOnlyVar()
        {
            System.Text.StringBuilder ret = new System.Text.StringBuilder();
            foreach (System.Collections.Generic.KeyValuePair<char, int> p in Variables)
            {
                ret.Append(p.Key.ToString());
            }
            return ret.ToString();
        }

        /// <summary>
        /// Exponents come out space-separated in the same letter order as ToStringOnlyVar, so the
        /// two strings line up.
        /// </summary>
        public string ToStringOnlyExp()
        {
            System.Text.StringBuilder ret = new System.Text.StringBuilder();
            foreach (System.Collections.Generic.KeyValuePair<char, int> p in Variables)
            {
                if (ret.Length > 0)
                    ret.Append(" ");
                ret.Append(p.Value);
            }
            return ret.ToString();
        }

        /// <summary>
        /// Unlike the dictionary constructor, this copies every entry without filtering, so a copy
        /// of a zero-coefficient term keeps its variables.
        /// </summary>
        public MultiVarTerm Copy()
        {
            MultiVarTerm ret = new MultiVarTerm(Coefficient);
            foreach (char c in Variables.Keys)
                ret.Variables.Add(c, Variables[c]);
            return ret;
        }
    }
}
