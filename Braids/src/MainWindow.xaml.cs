using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using PolyLib;
using Time = PolyLib.Time;


namespace Braids {
	/// <summary>
	/// Interaction logic for MainWindow.xaml
	/// </summary>
	public partial class MainWindow : Window {
		public MainWindow() {
			InitializeComponent();
		}

		private void Window_Loaded(object sender, RoutedEventArgs e) {
			// Versions are read from files named relative to the working directory.
			this.Title = "Braids v" + FileVersionInfo.GetVersionInfo("Braids.exe").FileVersion +
						 " + PolyLib v" + FileVersionInfo.GetVersionInfo("PolyLib.dll").FileVersion;
		}

		private void ComputeButton_Click(object sender, RoutedEventArgs e) {
			// The shared counter is reset so the printed count covers this computation only.
			Time.Milliseconds = 0;
			DateTime start = DateTime.Now;
			Word word = Parser.Parse(WordTextBox.Text);

			Polynomial polynomial1;

			if (HeckeRadioButton.IsChecked == true) {
				polynomial1 = word.TraceHecke();
				richTextBox1.AppendText(Environment.NewLine + polynomial1.ToStringMaple() + Environment.NewLine);
			}
			else if (YokonumaHeckeRadioButton.IsChecked == true) {
				polynomial1 = word.TraceYokonumaHecke(Convert.ToInt32(YokonumaTextBox.Text));
				richTextBox1.AppendText(Environment.NewLine + polynomial1.ToStringMaple() + Environment.NewLine);
			}


			DateTime end = DateTime.Now;
			richTextBox1.AppendText("Total: " + (end - start).TotalSeconds.ToString() + Environment.NewLine);
			// The counter is shown divided by 1000, in whole units.
			richTextBox1.AppendText("Polynomial Multiplications: " + (PolyLib.Time.Milliseconds / 1000).ToString() + Environment.NewLine);

		}

		private void printWord(List<int[]> word) {
			for (int i = 0; i < word.Count; i++) {
				richTextBox1.AppendText("g" + word[i][0]);
				if (word[i][1] != 1)
					richTextBox1.AppendText("^" + word[i][1]);
			}
			richTextBox1.AppendText(Environment.NewLine);
		}

		private void ComputeTestButton_Click(object sender, RoutedEventArgs e) {
			// The shared counter is reset so the printed count covers this run only.
			Time.Milliseconds = 0;
			DateTime start = DateTime.Now;
			List<string> words1 = new List<string>();
			List<string> words2 = new List<string>();
			List<string> wordsAnnotations = new List<string>();
			// Every parameter runs from 2 to max - 1, so Test 1 covers at most 4 cubed triples.
			int max = 6;
			int s, p, q, r;

			if (Test1RadioButton.IsChecked == true) {
				for (p = 2; p < max; p++) {
					for (q = 2; q < max; q++) {
						for (r = 2; r < max; r++) {
							// Skips the triples where q equals r or q equals p + 1.
							if (q != r && (p+1) != q) {
								// TeX s = 2(p+q+r) - 3
								s = 2 * (p + q + r) - 3;
								// TeX b_1 = \sigma_1^s\sigma_2^{2p+1}\sigma_3^{2q} \sigma_2^{2r}\sigma_3^{-1}
								words1.Add("t1^" + s + " g1^" + Convert.ToString(2 * p + 1) + " g2^" + Convert.ToString(2 * q) + " g1^" +
									Convert.ToString(2 * r) + " g2^-1");
								// TeX b_2 = \sigma_1^s \sigma_2^{2p+1} \sigma_3^{-1} \sigma_2^{2r}\sigma_3^{2q}
								words2.Add("t1^" + s + " g1^" + Convert.ToString(2 * p + 1) + " g2^-1 g1^" +
									Convert.ToString(2 * r) + " g2^" + Convert.ToString(2 * q));
								// we save the annotations of what we did.
								wordsAnnotations.Add("p = " + p + ", q = " + q + ", r = " + r);
							}
						}
					}
				}
			}
			else if (Test2RadioButton.IsChecked == true) {
				for (int n = 2; n < max; n++) {
					for (int m = 2; m < max; m++) {
						// TeX s = 2(n+m+2) - 4
						s = 2 * (n + m + 2) - 4;
						// TeX b_1 = \sigma_1^s (\sigma_3\sigma_2^{-2}\sigma_3)^{2n+2}  (\sigma_2\sigma_3^{-1}\sigma_1^{-1}\sigma_2\sigma_1)^{2m+2}
						words1.Add("t1^" + s + " g3g2^-2g3^" + Convert.ToString(2 * n + 2) + " g2g3^-1g1^-1g2g1^" + Convert.ToString(2 * m + 2));
						// TeX b_2 = \sigma_1^s (\sigma_3\sigma_2^{-2}\sigma_3)^{2n+2}   \sigma_2\sigma_3^{-1}\sigma_1^{2m+2}\sigma_2\sigma_1^{-1}
						words2.Add("t1^" + s + " g3g2^-2g3^" + Convert.ToString(2 * n + 2) + " g2g3^-1g1^" + Convert.ToString(2 * m + 2) + "g2g1^-1");
					}
				}
			}

			// Ends with a bare carriage return, not Environment.NewLine.
			richTextBox1.AppendText(words1.Count.ToString() + " pairs of words to be calculated." + '\r');

			for (int i = 0; i < words1.Count; i++) {
				Word toBeTested1 = Parser.Parse(words1[i]);
				Word toBeTested2 = Parser.Parse(words2[i]);

				if (HeckeRadioButton.IsChecked == true) {
					Polynomial polynomial1 = toBeTested1.TraceHecke();
					Polynomial polynomial2 = toBeTested2.TraceHecke();
					richTextBox1.AppendText(Environment.NewLine + polynomial1.Count + Environment.NewLine + polynomial2.Count + Environment.NewLine);
					richTextBox1.AppendText(Environment.NewLine + polynomial1.Equals(polynomial2) + Environment.NewLine);
					richTextBox1.AppendText(Environment.NewLine + polynomial1.Equals(polynomial2) + Environment.NewLine);
				}
				else if (YokonumaHeckeRadioButton.IsChecked == true) {

					Polynomial polynomial1 = toBeTested1.TraceYokonumaHecke(Convert.ToInt32(YokonumaTextBox.Text));
					Polynomial polynomial2 = toBeTested2.TraceYokonumaHecke(Convert.ToInt32(YokonumaTextBox.Text));

					// d is read from the text box again for each call. Text that is not an integer
					// throws here, and this handler does not catch it.
					ComplexPolynomial cp1 = Evaluate(polynomial1, Convert.ToInt32(YokonumaTextBox.Text));
					ComplexPolynomial cp2 = Evaluate(polynomial2, Convert.ToInt32(YokonumaTextBox.Text));

					if (Test1RadioButton.IsChecked == true) {
						// Annotations exist only for Test 1, and index i matches them only while
						// Test 1 fills both word lists.
						richTextBox1.AppendText(Environment.NewLine + wordsAnnotations[i]);
					}

					richTextBox1.AppendText(Environment.NewLine + toBeTested1.ToString() + Environment.NewLine + toBeTested2.ToString() + Environment.NewLine);
					richTextBox1.AppendText(Environment.NewLine + polynomial1.ToStringMaple() + Environment.NewLine + polynomial2.ToStringMaple() + Environment.NewLine);

					bool b1 = polynomial1.Equals(polynomial2);
					bool b2 = cp1.Equals(cp2);

					richTextBox1.AppendText(b1.ToString() + Environment.NewLine);
					richTextBox1.AppendText(b2.ToString() + Environment.NewLine);

				}

			}

			DateTime endCalc = DateTime.Now;

			richTextBox1.AppendText(Environment.NewLine);

			richTextBox1.AppendText(Environment.NewLine);

			richTextBox1.AppendText("Total: " + (endCalc - start).TotalSeconds.ToString() + Environment.NewLine);

			richTextBox1.AppendText("Commute: " + Time.Milliseconds.ToString() + Environment.NewLine);

		}

		private void CompareButton_Click(object sender, RoutedEventArgs e) {
			// Any parse or trace failure is reported in the output box instead of ending the
			// program.
			try {
				Word word1 = Parser.Parse(Word1TextBox.Text);
				Word word2 = Parser.Parse(Word2TextBox.Text);

				Polynomial polynomial1, polynomial2;
				ComplexPolynomial cp1, cp2;

				if (HeckeRadioButton.IsChecked == true) {
					polynomial1 = word1.TraceHecke();
					polynomial2 = word2.TraceHecke();

					richTextBox1.AppendText(Environment.NewLine + polynomial1.Equals(polynomial2).ToString() + Environment.NewLine);
					richTextBox1.AppendText(polynomial1.ToString() + Environment.NewLine + Environment.NewLine);
					richTextBox1.AppendText(polynomial2.ToString());
				}
				else if (YokonumaHeckeRadioButton.IsChecked == true) {
					polynomial1 = word1.TraceYokonumaHecke(Convert.ToInt32(YokonumaTextBox.Text));
					polynomial2 = word2.TraceYokonumaHecke(Convert.ToInt32(YokonumaTextBox.Text));

					cp1 = Evaluate(polynomial1, Convert.ToInt32(YokonumaTextBox.Text));
					cp2 = Evaluate(polynomial2, Convert.ToInt32(YokonumaTextBox.Text));

					richTextBox1.AppendText(Environment.NewLine + polynomial1.ToStringMaple() + Environment.NewLine + polynomial2.ToStringMaple() + Environment.NewLine);
					richTextBox1.AppendText(Environment.NewLine + cp1.ToString() + Environment.NewLine + cp2.ToString() + Environment.NewLine);
					richTextBox1.AppendText(Environment.NewLine + cp1.Count + Environment.NewLine + cp2.Count + Environment.NewLine);

					richTextBox1.AppendText(Environment.NewLine + polynomial1.Equals(polynomial2).ToString() + Environment.NewLine);
					richTextBox1.AppendText(Environment.NewLine + cp1.Equals(cp2).ToString() + Environment.NewLine);
				}
			} catch (Exception ex) {
				richTextBox1.AppendText("Calculation suspended. Reason: \"" + ex.Message + "\"");
			}

		}

		/// <summary>
		/// Returns the d - 1 d-th roots of unity other than 1, e^(2 pi i (j + 1) / d) at index j,
		/// each part rounded to 3 decimals. For d = 4 this gives i, -1 and -i.
		/// </summary>
		private Complex[] ESystemSolutions(int d) {
			Complex[] sols = new Complex[d - 1];

			double re;
			double im;

			for (int i = 0; i < d - 1; i++) {
				re = Math.Round(Math.Cos(2 * Math.PI * (i + 1) / d), 3);
				im = Math.Round(Math.Sin(2 * Math.PI * (i + 1) / d), 3);
				// New array entries are zero, so adding stores the root.
				sols[i] += new Complex(re, im);
			}

			return sols;
		}

		/// <summary>
		/// Given an algebraic polynomial and a fixed d, convert to a complex polynomial by substituting roots of unity
		/// for the capital-letter variables and the value of d for "d".
		/// </summary>
		private ComplexPolynomial Evaluate(Polynomial p, int d) {
			Complex[] solSet = ESystemSolutions(d);
			ComplexPolynomial cp = new ComplexPolynomial();

			foreach (MultiVarTerm mvt in p) {
				ComplexVarTerm cvt = new ComplexVarTerm(mvt.Coefficient);

				foreach (char c in mvt.Variables.Keys) {
					// Capital letters 'A' to 'Z' index the root table by c - 'A', so 'A' takes
					// e^(2 pi i / d). A letter must stay below d - 1 in index or the lookup throws.
					if (c >= 'A' && c <= 'Z')
						cvt.Coefficient *= Complex.Pow(solSet[c - 'A'], mvt.Variables[c]);
					else if (c == 'd')
						cvt.Coefficient *= Math.Pow(d, mvt.Variables[c]);
					else
						cvt.Variables.Add(c, mvt.Variables[c]);
				}
				cp.Add(cvt);
			}

			// Round things to the 3rd decimal digit.
			for (int i = cp.Count - 1; i >= 0; i--) {
				// Products of rounded roots drift again, so each coefficient is rounded to 3
				// decimals once more before polynomials are compared. The indexer drops a term
				// that rounds to zero, and counting down skips no term after a removal.
				cp[i] = new ComplexVarTerm(cp[i].Variables, new System.Numerics.Complex(Math.Round(cp[i].Coefficient.Real, 3), Math.Round(cp[i].Coefficient.Imaginary, 3)));
			}
			return cp;
		}


		private void OpenFilesButton_Click(object sender, RoutedEventArgs e) {
			OpenFileDialog fileDialog = new OpenFileDialog();
			fileDialog.Filter = "Text files (*.txt)|*.txt";
			fileDialog.Title = "Select the 1st file";
			bool? result;
			result = fileDialog.ShowDialog();
			// ShowDialog returns a nullable bool. Both cancel and null end the import.
			if (result != null && (bool)result) {
				richTextBox1.AppendText(Environment.NewLine + "Input from file (1): " + fileDialog.FileName + Environment.NewLine);
			}
			else {
				return;
			}
			StreamReader sfr1 = new StreamReader(fileDialog.FileName);
			List<string> words1 = new List<string>();
			while (sfr1.EndOfStream == false) {
				words1.Add(sfr1.ReadLine());
			}
			sfr1.Close();

			// ConvertNotation writes the output files and replaces this list with the words in the
			// program's notation.
			ConvertNotation(ref words1);

			fileDialog.Title = "Select the 2nd file";
			result = fileDialog.ShowDialog();
			if (result != null && (bool)result) {
				richTextBox1.AppendText("Input from file (2): " + fileDialog.FileName + Environment.NewLine);
			}
			else {
				return;
			}
			StreamReader sfr2 = new StreamReader(fileDialog.FileName);
			List<string> words2 = new List<string>();
			while (sfr2.EndOfStream == false) {
				words2.Add(sfr2.ReadLine());
			}

			sfr2.Close();

			ConvertNotation(ref words2);


			// Lines are paired by position, so the second file needs at least as many lines as the
			// first. Each pair is checked only under the Hecke trace.
			for (int i = 0; i < words1.Count; i++) {
				Polynomial p1 = Parser.Parse(words1[i]).TraceHecke();
				Polynomial p2 = Parser.Parse(words2[i]).TraceHecke();
				if (p1.ToString() != p2.ToString())
					richTextBox1.AppendText("False :" + i + Environment.NewLine);
			}


		}
		
		/// <summary>
		/// This is some terrible code. The function takes a reference to a list of braid words and converts them from 
		/// letter notation to the notation used by this program. 
		/// The input should look like: 
		/// "0"
		/// braidword1
		/// "0"
		/// braidword2
		/// "0"
		/// Then the contents are appended to the files running over number of strands.
		/// </summary>
		private void ConvertNotation(ref List<string> words) {
			string line;
			StringBuilder sb = new StringBuilder();

			// One file for each generator index from A == 1 to Z == 26.
			StreamWriter[] sameHomNonWriters = new StreamWriter[27];
			StreamWriter[] linksSameWriters = new StreamWriter[27];

			for (int i = 0; i < sameHomNonWriters.Length; i++) {
				sameHomNonWriters[i] = new StreamWriter("SameHomNon_" + i + ".txt", true);
				linksSameWriters[i] = new StreamWriter("Links_same_" + i + ".txt", true);
			}

			// Break the word into lines
			List<List<string>> lines = new List<List<string>>();
			lines.Add(new List<string>());
			int j = 0;
			for (int i = 0; i < words.Count; i++) {
				// A separator is a line holding "0" with its quotes. Lines before the first
				// separator form group 0.
				if (words[i] == "\"0\"") {
					lines.Add(new List<string>());
					j++;
					continue;
				}

				lines[j].Add(words[i]);
			}

			// The words in the program's notation, handed back through words.
			List<string> converted = new List<string>();
			// for each pair of lines
			for (int i = 0; i < lines.Count - 1; i++) {
				// A leading or doubled separator leaves an empty group, which has nothing to write.
				if (lines[i].Count == 0) continue;
				// generators count, weight counter
				int[] count = new int[lines[i].Count];
				int[] diff = new int[lines[i].Count];
				// for each line
				for (int k = 0; k < lines[i].Count; k++) {
					// Get the string
					line = lines[i][k];
					int gInd = 0;
					string word = "";

					// Read it digit by digit
					for (int l = 0; l < line.Length; l++) {
						// if we have a capital letter
						if (line[l] >= 'A' && line[l] <= 'Z') {
							// the number of strands is greater by the alphabetic index of the letter; A == 1, B == 2, etc..
							gInd = line[l] - 'A' + 1;
							// we convert to braid notation with all +1 powers.
							diff[k]++;
							// count keeps the highest generator index seen in each line.
							if (gInd > count[k]) count[k] = gInd;
							sb.Append(gInd + " ");
							word += "g" + gInd + " ";
						}
						// if we have a lower case letter
						else if (line[l] >= 'a' && line[l] <= 'z') {
							// convert to braid notation
							gInd = line[l] - 'a' + 1;
							// we convert to braid notation with all +1 powers, but the converse is written with -1 powers
							diff[k]--;
							if (gInd > count[k]) count[k] = gInd;
							sb.Append("-" + gInd + " ");
							word += "g" + gInd + "^-1 ";
						}
					}
					sb.Append(Environment.NewLine);
					converted.Add(word);
				}
				Console.WriteLine(diff.ToString());
				bool b = false;
				// if the links have different numbers of strands, save them to a different file.
				for (int q = 1; q < count.Length; q++) {
					b = b || (count[q - 1] != count[q]);
				}
				if (b) {
					// The file index is the highest generator index among the lines.
					sameHomNonWriters[count.Max()].WriteLine(sb.ToString());
				} else {
					linksSameWriters[count.Max()].WriteLine(sb.ToString());
				}
				// The builder collects one group at a time and is emptied after each write.
				sb.Clear();
			}

			for (int i = 0; i < sameHomNonWriters.Length; i++) {
				sameHomNonWriters[i].Close();
				linksSameWriters[i].Close();
			}
			words = converted;
		}

		private void ConvertNotation2(ref List<string> words) {
			StringBuilder sb = new StringBuilder();

			sb.Append("words := [");
			for (int i = 0; i < words.Count; i++) {
				string[] s = words[i].Split(' ');
			}
		}

		private void File2Button_Click(object sender, RoutedEventArgs e)
		{

		}
	}
}
