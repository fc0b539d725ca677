/*
 * Checks the query language that filters forms. ExpressionParser evaluates a query string against
 * the named field values of a FormEvent, and one test drives the grammar's lexer and parser
 * directly. The shared sample form has a number, a pipe-separated field holding several values,
 * and a text value that contains a space.
 */
using System.Collections.Generic;
using Antlr.Runtime;
using Antlr.Runtime.Tree;
using Xunit;

namespace WelbeVan.Tests
{
    public class ExpressionParserTests
    {
        /// <summary>
        /// Each test gets a fresh copy, so a test that changes a field cannot affect another.
        /// </summary>
        private static FormEvent Form()
        {
            return new FormEvent
            {
                Name = "Patient Report",
                Fields = new Dictionary<string, string>
                {
                    { "Priority", "2" },
                    { "Symptoms", "Cough|High Fever" },
                    { "City", "New York" }
                }
            };
        }

        [Fact]
        public void QueriesCombineComparisonsWithAndOrAndParentheses()
        {
            FormEvent form = Form();

            Assert.True(new ExpressionParser("Priority = 2").IsQuerySatisfied(form));
            Assert.False(new ExpressionParser("Priority > 2").IsQuerySatisfied(form));
            Assert.True(new ExpressionParser("Priority >= 2 AND City = 'New York'").IsQuerySatisfied(form));
            // Symptoms = Cough holds even though the stored value is "Cough|High Fever", so
            // equality on this field matches one of its pipe-separated parts.
            Assert.True(new ExpressionParser("Priority = 5 OR (City = 'New York' AND Symptoms = Cough)").IsQuerySatisfied(form));
            // Lower-case "fever" matches "High Fever", so CONTAINS ignores case.
            Assert.True(new ExpressionParser("Symptoms CONTAINS fever").IsQuerySatisfied(form));
            // False for the same reason that = Cough is true: one part of the field equals Cough.
            Assert.False(new ExpressionParser("Symptoms <> Cough").IsQuerySatisfied(form));
            Assert.True(new ExpressionParser("City <> Boston").IsQuerySatisfied(form));
            // An empty query matches every form.
            Assert.True(new ExpressionParser("").IsQuerySatisfied(form));
        }

        [Fact]
        public void TheGrammarsParserBuildsATreeWithoutAnAdaptorBeingSet()
        {
            BoolParserParser parser = new BoolParserParser(new CommonTokenStream(new BoolParserLexer(new ANTLRStringStream("A=1 OR B=2"))));

            // The root of the tree is the OR token, with the two comparisons beneath it.
            Assert.Equal("OR", ((CommonTree)parser.expression().Tree).Text);
        }

        [Fact]
        public void QuotedNumbersCompareAsText()
        {
            FormEvent form = Form();
            form.Fields["Priority"] = "10";

            // With the quotes, "10" and "9" compare as text, where "1" sorts before "9", so the
            // comparison is false.
            Assert.False(new ExpressionParser("Priority > '9'").IsQuerySatisfied(form));
        }
    }
}
