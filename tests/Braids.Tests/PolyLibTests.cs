/*
 * These tests cover PolyLib's real and complex polynomial types. They check arithmetic, including
 * int-minus-polynomial, and that zero results become the empty polynomial. They also check that
 * terms stay separate when their exponent digits would read the same run together, and that a
 * term's zero exponents are left out of its printed form.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using PolyLib;
using Xunit;

namespace Braids.Tests
{
    public class PolynomialTests
    {
        /// <summary>
        /// Builds a one-term polynomial c^exp with coefficient 1.
        /// </summary>
        private static Polynomial Var(char c, int exp = 1)
        {
            return new Polynomial(new MultiVarTerm(1, c, exp));
        }

        [Fact]
        public void Arithmetic()
        {
            Polynomial x = Var('x');
            // (x+1)(x-1) = x^2 - 1. It prints constant first, and a negative leading term gets a "
            // - " prefix.
            Assert.Equal(" - 1 + x^2", ((x + 1) * (x - 1)).ToString());
        }

        [Fact]
        public void ConstantMinusPolynomial()
        {
            Assert.Equal("1 - x", (1 - Var('x')).ToString());
        }

        [Fact]
        public void ZeroTimesPolynomialIsZero()
        {
            Polynomial x = Var('x');
            // x - x must have no terms, not a zero-coefficient term, and multiplying it by y must
            // also give no terms.
            Assert.Empty((x - x) * Var('y'));
        }

        [Fact]
        public void ExponentsThatRunTogetherAreNotLikeTerms()
        {
            // x*y^12 and x^11*y^2 both have exponent digits that read "112" when run together. A
            // count of 2 shows they are kept as unlike terms.
            Polynomial sum = new Polynomial(new MultiVarTerm(1, Tuple.Create('x', 1), Tuple.Create('y', 12)),
                                            new MultiVarTerm(1, Tuple.Create('x', 11), Tuple.Create('y', 2)));
            Assert.Equal(2, sum.Count);
        }
    }

    public class ComplexPolynomialTests
    {
        private static ComplexPolynomial Var(char c, int exp = 1)
        {
            return new ComplexPolynomial(new ComplexVarTerm(1, c, exp));
        }

        [Fact]
        public void Arithmetic()
        {
            ComplexPolynomial x = Var('x');
            // (x+1)^2 = 1 + 2x + x^2. Each coefficient prints as the (real, imaginary) pair, in
            // ascending degree.
            Assert.Equal("(1, 0) + (2, 0) x + (1, 0) x^2", ((x + 1) * (x + 1)).ToString());
        }

        [Fact]
        public void ConstantMinusPolynomial()
        {
            Assert.Equal("(1, 0) + (-1, 0) x", (1 - Var('x')).ToString());
        }

        [Fact]
        public void ZeroTimesPolynomialIsZero()
        {
            ComplexPolynomial x = Var('x');
            Assert.Empty((x - x) * Var('y'));
        }

        [Fact]
        public void ZeroConstantIsTheEmptyPolynomial()
        {
            // A zero constant gives a polynomial with no terms.
            Assert.Empty(new ComplexPolynomial(Complex.Zero));
        }

        [Fact]
        public void ExponentsThatRunTogetherAreNotLikeTerms()
        {
            ComplexPolynomial sum = new ComplexPolynomial(new ComplexVarTerm(1, Tuple.Create('x', 1), Tuple.Create('y', 12)),
                                                          new ComplexVarTerm(1, Tuple.Create('x', 11), Tuple.Create('y', 2)));
            Assert.Equal(2, sum.Count);
        }
    }

    public class MultiVarTermTests
    {
        [Fact]
        public void ZeroExponentIsLeftOut()
        {
            Assert.Equal("2 x", new MultiVarTerm(2, Tuple.Create('x', 1), Tuple.Create('y', 0)).ToString());
            // The SortedDictionary constructor takes the coefficient second. It drops y^0 the same
            // way the tuple constructor does.
            Assert.Equal("2 x", new MultiVarTerm(new SortedDictionary<char, int> { { 'x', 1 }, { 'y', 0 } }, 2).ToString());
        }
    }

    public class ComplexVarTermTests
    {
        [Fact]
        public void ZeroExponentIsLeftOut()
        {
            Assert.Equal("(2, 0) x", new ComplexVarTerm(2, Tuple.Create('x', 1), Tuple.Create('y', 0)).ToString());
        }

        [Fact]
        public void ExponentsSummingToZeroAreDropped()
        {
            ComplexPolynomial x = new ComplexPolynomial(new ComplexVarTerm(1, 'x', 1));
            ComplexPolynomial xInverse = new ComplexPolynomial(new ComplexVarTerm(1, 'x', -1));
            // (x+1)(x^-1+1) = x*x^-1 + x + x^-1 + 1. The x exponents in x*x^-1 sum to 0, so x is
            // dropped and that term joins the constant 1 to give 2.
            ComplexPolynomial expected = new ComplexPolynomial(new ComplexVarTerm(2), new ComplexVarTerm(1, 'x', 1), new ComplexVarTerm(1, 'x', -1));

            // Both sides are compared as strings, so the order of the expected terms does not
            // matter as long as ToString sorts them the same way.
            Assert.Equal(expected.ToString(), ((x + 1) * (xInverse + 1)).ToString());
        }
    }
}
