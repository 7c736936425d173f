/*
 * Turns a braid word string such as "g1^2t3" into a Word built from integer triples. Validate cuts
 * the string into tokens that each begin at a 'g' or 't' and rejects any token with more than one
 * caret. Parse then reads each token as a letter, a generator number and an optional exponent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Braids {
    public partial class App : Application
    {
    }
    //----------------------------------------------------------------------------------------
    //  Functions for handling input
    //----------------------------------------------------------------------------------------
    public static class Parser {
        /// <summary>
        /// Each 'g' or 't' closes the current token and starts a new one, so "g1^2t3" yields "g1^2"
        /// and "t3"; an empty string throws on word[0].
        /// </summary>
        private static List<string> Validate(string word) {
            List<string> splitWord = new List<string>();
            string temp = "";

            if((word[0] != 'g' && word[0] != 't')) {
                throw new Exception("Word must begin with g or t");
            }

            temp = word[0].ToString();
            for(int i = 1; i < word.Length; i++) {
                if(word[i] == 'g' || word[i] == 't') {
                    splitWord.Add(temp);
                    // IndexOf equals LastIndexOf only when a token has zero or one caret, so two
                    // or more carets are rejected.
                    if(temp.IndexOf('^') != temp.LastIndexOf('^')) throw new Exception("Check the syntax of the word");
                    temp = word[i].ToString();
                } else {
                    temp += word[i];
                }
            }
            // The last token never reaches the split branch inside the loop, so it is checked and
            // added here.
            if(temp.IndexOf('^') != temp.LastIndexOf('^')) throw new Exception("Check the syntax of the word");
            splitWord.Add(temp);

            return (splitWord);
        }
        public static Word Parse(string word) {
            List<int[]> newWord = new List<int[]>();

            try {
                List<string> splitWord = Validate(word);
                string[] tempStr;
                string tempWord;
                int com, exp;
                int comNo;

                for(int i = 0; i < splitWord.Count; i++) {
                    tempWord = splitWord[i];
                    // Parentheses are dropped, so "g(1)^(2)" reads the same as "g1^2".
                    tempWord = tempWord.Replace("(", "");
                    tempWord = tempWord.Replace(")", "");

                    // the generator letter is stored as its character code
                    com = tempWord[0];
                    tempWord = tempWord.Remove(0, 1);

                    // extract the power from the word
                    if(tempWord.Contains('^')) {
                        tempStr = tempWord.Split('^');
                        // A missing number, as in "t^2", leaves an empty string, and
                        // Convert.ToInt32 throws a FormatException on it.
                        comNo = System.Convert.ToInt32(tempStr[0]);
                        exp = System.Convert.ToInt32(tempStr[1]);
                        newWord.Add(new int[] { com, comNo, exp });
                    } else {
                        comNo = System.Convert.ToInt32(tempWord);
                        // A token without a caret gets exponent 1, so "t3" becomes {'t', 3, 1}.
                        newWord.Add(new int[] { com, comNo, 1 });
                    }
                }

                return new Word(newWord);
            } catch(Exception e) {
                throw e;
            }
        }
    }
}
