/*
 * These tests check the braid program end to end: they parse a word with Parser.Parse, take its
 * Hecke or Yokonuma–Hecke trace, and then either print the result in Maple form or compare two
 * traces with Equals. RuleTests then pins down the pieces those jobs depend on: parser error
 * messages, where framing generators are placed, inverse powers and exponent reduction.
 */
using System;
using System.Linq;
using System.Resources;
using Braids;
using Xunit;

namespace Braids.Tests
{
    /// <summary>
    /// The jobs of the main window, joined as its handlers join them: Parser.Parse, then a trace,
    /// then the printed or compared polynomial.
    /// </summary>
    public class JobTests
    {
        [Fact]
        public void ComputeHecke()
        {
            Assert.Equal("q + q*z -z", Parser.Parse("g1^2").TraceHecke().ToStringMaple());
        }

        [Fact]
        public void ComputeYokonumaHecke()
        {
            // Here d is 2. The expected Maple string also contains the x[1] and u variables.
            Assert.Equal("0.5 - 0.5*x[1]^(2) + 0.5*x[1]^(2)*u + 0.5*u -u*z + z",
                         Parser.Parse("g1^2").TraceYokonumaHecke(2).ToStringMaple());
        }

        [Fact]
        public void CompareHecke()
        {
            // g1g2g1 and g2g1g2 are the two sides of the braid relation, so their traces must
            // agree. Changing g1 to g1^-1 should give a different trace.
            Assert.True(Parser.Parse("g1g2g1").TraceHecke().Equals(Parser.Parse("g2g1g2").TraceHecke()));
            Assert.False(Parser.Parse("g1g2").TraceHecke().Equals(Parser.Parse("g1^-1g2").TraceHecke()));
        }

        [Fact]
        public void TestsTabFirstPairOfTest1IsEqualUnderHecke()
        {
            int p = 2, q = 2, r = 3;
            // With p=2, q=2 and r=3, s is 2*7-3 = 11. So word1 is "t1^11 g1^5 g2^4 g1^6 g2^-1",
            // and word2 is the same word with the g2^4 and g2^-1 factors swapped.
            int s = 2 * (p + q + r) - 3;
            string word1 = "t1^" + s + " g1^" + Convert.ToString(2 * p + 1) + " g2^" + Convert.ToString(2 * q) + " g1^" +
                Convert.ToString(2 * r) + " g2^-1";
            string word2 = "t1^" + s + " g1^" + Convert.ToString(2 * p + 1) + " g2^-1 g1^" +
                Convert.ToString(2 * r) + " g2^" + Convert.ToString(2 * q);

            Assert.True(Parser.Parse(word1).TraceHecke().Equals(Parser.Parse(word2).TraceHecke()));
        }

        [Fact]
        public void StartFindsTheWindowThatStartupUriNames()
        {
            var assembly = typeof(Word).Assembly;
            // This reads the assembly's compiled "Braids.g.resources" stream. The test passes only
            // if it has an entry keyed "mainwindow.baml".
            using (var reader = new ResourceReader(assembly.GetManifestResourceStream("Braids.g.resources")))
            {
                Assert.Contains("mainwindow.baml", reader.Cast<System.Collections.DictionaryEntry>().Select(e => (string)e.Key));
            }
        }
    }

    /// <summary>
    /// The rules that the jobs rest on: the parser, the normal form of a word and the unit traces.
    /// </summary>
    public class RuleTests
    {
        [Theory]
        [InlineData("x1", "Word must begin with g or t")]
        [InlineData("g1^2^3", "Check the syntax of the word")]
        [InlineData("g1^2^3g2", "Check the syntax of the word")]
        public void ParserRejectsMalformedWords(string word, string message)
        {
            // Assert.Throws<Exception> matches the exact type, so a subclass of Exception would
            // fail this test even if the message matched.
            Assert.Equal(message, Assert.Throws<Exception>(() => Parser.Parse(word)).Message);
        }

        [Fact]
        public void FramingIsMovedToTheFrontOfTheWord()
        {
            // The trailing t2^5 comes out in front as t3^5. Its index changes as it moves past g2.
            Assert.Equal("t3^5 g2", Parser.Parse("g2 t2^5").ToString());
        }

        [Fact]
        public void NegativePowerFollowsTheQuadraticRelation()
        {
            // g1^-1 is rewritten by the quadratic relation, which gives negative powers of q in
            // the trace.
            Assert.Equal(" - 1 + q^(-1) + q^(-1)*z", Parser.Parse("g1^-1").TraceHecke().ToStringMaple());
        }

        [Fact]
        public void FramingExponentsAreReducedModD()
        {
            // When d=2, t1^2 has exponent 2 mod 2 = 0, so the trace is 1. When d=3 the exponent
            // stays 2, which prints as x[2].
            Assert.Equal("1", Parser.Parse("t1^2").TraceYokonumaHecke(2).ToStringMaple());
            Assert.Equal("x[2]", Parser.Parse("t1^2").TraceYokonumaHecke(3).ToStringMaple());
        }
    }
}
