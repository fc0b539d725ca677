/*
 * Filters form events against a text query of comparisons joined by AND and OR. The constructor
 * rewrites the query's whitespace into placeholder tokens and parses it once into a syntax tree,
 * using the BoolParser lexer and parser. IsQuerySatisfied(FormEvent) stores the form in _form and
 * walks that tree. AND and OR nodes combine their two children, and ExpressionInfo splits each
 * WORD leaf into field, operator and value, which is then compared with the form's field entry
 * split on '|'. _form is shared state, so an instance evaluates one form at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Antlr.Runtime;
using Antlr.Runtime.Tree;

namespace WelbeVan
{
    class ExpressionParser
    {
        /// <summary>
        /// Placeholders let the spaces that matter survive the step that deletes all other spaces.
        /// OPERATOR_SPACE becomes a real space around AND and OR, while QUOTED_SPACE and
        /// EXPRESSION_SPACE stay inside a WORD token until IsQuerySatisfied(string) turns them back
        /// into spaces.
        /// </summary>
        private const string OPERATOR_SPACE = "<OPERATOR_SPACE>";
        private const string QUOTED_SPACE = "<QUOTED_SPACE>";
        private const string EXPRESSION_SPACE = "<EXPRESSION_SPACE>";

        private CommonTree _syntaxTree;
        private FormEvent _form;
        private string _query;

        public ExpressionParser(string query)
        {
            _query = query;
            ProcessQueryWhiteSpace();
            if (_query != null)
                GenerateSyntaxTree();
        }

        public bool IsQuerySatisfied(FormEvent form)
        {
            // An empty query matches every form without touching the syntax tree.
            if (_query == "")
                return true;
            _form = form;
            PrintFormValues(_form);
            return IsQuerySatisfied(_syntaxTree);
        }

        /// <summary>
        /// Translates whitespace from human-readable form into something
        /// manageable for tokenizing purposes.
        /// </summary>
        private void ProcessQueryWhiteSpace()
        {
            // The MyFamily instrument sometimes has tab and newlines inside
            // of its () checkboxes.  Do this first.
            _query = _query.Replace('\t', ' ');
            _query = _query.Replace('\n', ' ');
            _query = _query.Replace('\r', ' ');

            // Set temporary tokens for white-space.
            _query = _query.Replace(" AND ", $"{OPERATOR_SPACE}AND{OPERATOR_SPACE}");
            _query = _query.Replace(" OR ", $"{OPERATOR_SPACE}OR{OPERATOR_SPACE}");
            _query = _query.Replace(" CONTAINS ", $"{EXPRESSION_SPACE}CONTAINS{EXPRESSION_SPACE}");

            // Review the query to prevent single quotes and whitespace.
            bool isQuotedSection = false;
            // Scanning from the end means Remove and Insert at i only shift characters already
            // visited, so no index is skipped. Example: "Q1 = 'a b' AND Q2 > 3" ends as
            // "Q1='a<QUOTED_SPACE>b' AND Q2>3".
            for (int i = _query.Length - 1; i >= 0; i--)
            {
                // Each quote character flips the flag, so single and double quotes are treated
                // alike. A space counts as quoted when an odd number of quote characters lie after
                // it.
                if ((_query[i] == '\'') || (_query[i] == '"'))
                    isQuotedSection = !isQuotedSection;

                if (_query[i] == ' ')
                {
                    _query = _query.Remove(i, 1);
                    if (isQuotedSection)
                        _query = _query.Insert(i, QUOTED_SPACE);
                }
            }

            _query = _query.Replace(" ", "");

            // Convert the holding value into a single space.
            _query = _query.Replace(OPERATOR_SPACE, " ");
        }

        private void GenerateSyntaxTree()
        {
            var lexer = new BoolParserLexer(new ANTLRStringStream(_query));
            var tokens = new CommonTokenStream(lexer);
            var parser = new BoolParserParser(tokens);
            // The tree adaptor makes result.Tree a CommonTree, which the cast below and
            // IsQuerySatisfied(CommonTree) rely on.
            parser.TreeAdaptor = new CommonTreeAdaptor();

            var result = parser.expression();
            _syntaxTree = (CommonTree)result.Tree;
            PrintSyntaxTree(_syntaxTree, 0);
        }

        /// <summary>
        /// Both children are evaluated before they are combined, so AND and OR do not
        /// short-circuit. A null tree, or any token other than AND, OR or WORD, yields false.
        /// </summary>
        private bool IsQuerySatisfied(CommonTree tree)
        {
            bool isExpressionSatisfied = false;

            int currentNodeType = -1;
            if (tree != null)
                currentNodeType = tree.Token.Type;

            switch (currentNodeType)
            {
                case BoolParserLexer.AND:
                    bool leftSideAnd = IsQuerySatisfied((CommonTree)tree.GetChild(0));
                    bool rightSideAnd = IsQuerySatisfied((CommonTree)tree.GetChild(1));
                    isExpressionSatisfied = leftSideAnd && rightSideAnd;
                    break;
                case BoolParserLexer.OR:
                    bool leftSideOr = IsQuerySatisfied((CommonTree)tree.GetChild(0));
                    bool rightSideOr = IsQuerySatisfied((CommonTree)tree.GetChild(1));
                    isExpressionSatisfied = leftSideOr || rightSideOr;
                    break;
                case BoolParserLexer.WORD:
                    isExpressionSatisfied = IsQuerySatisfied(tree.Text);
                    break;
                default:
                    // Do not process any tokens not recognized.
                    isExpressionSatisfied = false;
                    break;
            }

            return isExpressionSatisfied;
        }

        private bool IsQuerySatisfied(string expressionText)
        {
            // Remove the temporarily hold values so the query can be properly read.
            expressionText = expressionText.Replace(QUOTED_SPACE, " ");
            expressionText = expressionText.Replace(EXPRESSION_SPACE, " ");

            var expression = new ExpressionInfo(expressionText);

            // Example: "Q2>3" has field Q2 and numeric value 3. A field entry "1|4" gives [1, 4],
            // and 4 > 3 makes the result true. A quoted value, or one that is not an integer,
            // takes the string branch.
            if (expression.IsValueNumerical)
            {
                // Obtain a list of int values for multiple choice questions.
                // The parsing will take into account '|' as a valid separator.
                var values1 = ParseIntValues(_form.Fields[expression.Field]);

                return Compare(values1, expression.NumericalValue, expression.ComparisonInfo.Type);
            }
            else
            {
                // Obtain a list of all possible checkbox values.
                var values1 = ParseValues(_form.Fields[expression.Field]);

                return Compare(values1, expression.Value, expression.ComparisonInfo.Type);
            }
        }

        /// <summary>
        /// Every operator except NotEqual needs any value to match, while NotEqual needs all values
        /// to differ. Example: entry "1|2" with Q&lt;&gt;2 gives 1!=2 true and 2!=2 false, so the
        /// result is false. With an empty list, NotEqual returns true and every other operator
        /// returns false.
        /// </summary>
        private bool Compare(List<int> values1, int value2, ComparisonType operatorType)
        {
            var allSatisfied = true;
            var anySatisfied = false;

            foreach (var value in values1)
            {
                if (Compare(value, value2, operatorType))
                    anySatisfied = true;
                else
                    allSatisfied = false;
            }

            return (operatorType == ComparisonType.NotEqual) ? allSatisfied : anySatisfied;
        }

        private bool Compare(List<string> values1, string value2, ComparisonType operatorType)
        {
            var allSatisfied = true;
            var anySatisfied = false;

            foreach (var value in values1)
            {
                if (Compare(value, value2, operatorType))
                    anySatisfied = true;
                else
                    allSatisfied = false;
            }

            return (operatorType == ComparisonType.NotEqual) ? allSatisfied : anySatisfied;
        }

        private List<string> ParseValues(string fieldEntry)
        {
            return fieldEntry.Split('|').ToList();
        }

        /// <summary>
        /// Pieces that are not integers are dropped, so "1|x|3" yields [1, 3] and "x" yields an
        /// empty list.
        /// </summary>
        private List<int> ParseIntValues(string fieldEntry)
        {
            var values = ParseValues(fieldEntry);
            var ints = new List<int>();

            foreach (var value in values)
            {
                int num;
                if (Int32.TryParse(value, out num))
                    ints.Add(num);
            }

            return ints;
        }

        /// <summary>
        /// Contains and Undefined fall to the default and return false, so CONTAINS with an
        /// unquoted integer value never matches.
        /// </summary>
        private bool Compare(int value1, int value2, ComparisonType operatorType)
        {
            switch (operatorType)
            {
                case ComparisonType.Equal:
                    return (value1 == value2);
                case ComparisonType.Greater:
                    return (value1 > value2);
                case ComparisonType.GreaterOrEqual:
                    return (value1 >= value2);
                case ComparisonType.Less:
                    return (value1 < value2);
                case ComparisonType.LessOrEqual:
                    return (value1 <= value2);
                case ComparisonType.NotEqual:
                    return (value1 != value2);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Ordering and equality use String.Compare, ignoring case under the current culture, while
        /// Contains uses an ordinal case-insensitive search. For example, "Yes" equals "yes" and
        /// "Mayor" contains "YO".
        /// </summary>
        private bool Compare(string value1, string value2, ComparisonType operatorType)
        {
            switch (operatorType)
            {
                case ComparisonType.Equal:
                    return (String.Compare(value1, value2, true) == 0);
                case ComparisonType.Greater:
                    return (String.Compare(value1, value2, true) > 0);
                case ComparisonType.GreaterOrEqual:
                    return (String.Compare(value1, value2, true) >= 0);
                case ComparisonType.Less:
                    return (String.Compare(value1, value2, true) < 0);
                case ComparisonType.LessOrEqual:
                    return (String.Compare(value1, value2, true) <= 0);
                case ComparisonType.NotEqual:
                    return (String.Compare(value1, value2, true) != 0);
                case ComparisonType.Contains:
                    return (value1.IndexOf(value2, 0, StringComparison.OrdinalIgnoreCase) >= 0);
                default:
                    return false;
            }
        }

        private void PrintSyntaxTree(CommonTree tree, int level)
        {
            if (tree.Children != null)
            {
                foreach (var t in tree.Children)
                {
                    var child = (CommonTree)t;
                    PrintSyntaxTree(child, level + 1);
                }
            }
        }

        private void PrintFormValues(FormEvent form)
        {
            foreach (var field in form.Fields)
            {
            }
        }

        private void PrintMatchingIds(List<int> ids)
        {
            foreach (var id in ids)
            {
            }
        }

        private List<int> Union(List<int> list1, List<int> list2)
        {
            return list1.Union(list2).ToList();
        }

        private List<int> Intersection(List<int> list1, List<int> list2)
        {
            return list1.Intersect(list2).ToList();
        }
    }
}
