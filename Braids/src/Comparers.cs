/*
 * Orders int triples by their third or first entry, sorts ints by descending absolute value, and
 * takes a remainder that is never negative for positive n.
 */
using Braids;
using PolyLib;
using System;
using System.Collections.Generic;

namespace Braids {
	internal class DistComparer : IComparer<int[]> {
		public int Compare(int[] t1, int[] t2) {
			return t1[2] - t2[2];
		}
	}

	internal class FramingComparer : IComparer<int[]> {
		public int Compare(int[] t1, int[] t2) {
			return t1[0] - t2[0];
		}
	}

	internal class AbsComparer : IComparer<int> {
		public int Compare(int a, int b) {
			return Math.Abs(b) - Math.Abs(a);
		}
	}

	static class Compute {
		public static int Mod(int a, int n) {
			int val = a % n;
			// For example, Mod(-7, 3): -7 % 3 is -1, and adding 3 gives 2.
			return (val < 0) ? val + n : val;
		}
	}
}
