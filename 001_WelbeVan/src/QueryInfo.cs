/*
 * Splits one comparison such as "Q2>=3" into a field, an operator and a value. ComparisonInfo
 * picks the operator and records where its text starts and ends in the expression. ExpressionInfo
 * then takes the text before that span as the field and the text after it as the value. A value in
 * matching quotes is kept as text, an unquoted integer is marked numerical, and anything else
 * stays as unquoted text.
 */
using System;

namespace WelbeVan
{
    class ComparisonInfo
    {
        private const string NOT_EQUAL_STRING = "<>";
        private const string GREATER_OR_EQUAL_STRING = ">=";
        private const string LESS_OR_EQUAL_STRING = "<=";
        private const string GREATER_STRING = ">";
        private const string LESS_STRING = "<";
        private const string EQUAL_STRING = "=";
        public const string CONTAINS_STRING = "CONTAINS";

        private ComparisonType _type;
        private string _text;

        // Starting and ending index of the comparison as determined by the above constants
        private int _startIdx;
        private int _endIdx;

        internal ComparisonType Type { get => _type; set => _type = value; }
        public string Text { get => _text; set => _text = value; }
        public int StartIdx { get => _startIdx; set => _startIdx = value; }
        public int EndIdx { get => _endIdx; set => _endIdx = value; }

        /// <summary>
        /// The whole expression is searched, so the first operator found in the order below decides
        /// the split.
        /// </summary>
        public ComparisonInfo(string expression)
        {
            // Check for comparison symbol in order of specificy.
            // Greater than is not assigned if Greater Than or Equal To 
            // is contained in the expression for example.
            if (expression.Contains(NOT_EQUAL_STRING))
            {
                _text = NOT_EQUAL_STRING;
                _type = ComparisonType.NotEqual;
            }
            else if (expression.Contains(GREATER_OR_EQUAL_STRING))
            {
                _text = GREATER_OR_EQUAL_STRING;
                _type = ComparisonType.GreaterOrEqual;
            }
            else if (expression.Contains(LESS_OR_EQUAL_STRING))
            {
                _text = LESS_OR_EQUAL_STRING;
                _type = ComparisonType.LessOrEqual;
            }
            else if (expression.Contains(GREATER_STRING))
            {
                _text = GREATER_STRING;
                _type = ComparisonType.Greater;
            }
            else if (expression.Contains(LESS_STRING))
            {
                _text = LESS_STRING;
                _type = ComparisonType.Less;
            }
            else if (expression.Contains(EQUAL_STRING))
            {
                _text = EQUAL_STRING;
                _type = ComparisonType.Equal;
            }
            else if (expression.Contains(CONTAINS_STRING))
            {
                // Note the added spaces during assignment.
                _text = String.Format(" {0} ", CONTAINS_STRING);
                // ExpressionParser turns the placeholder around CONTAINS back into spaces before
                // this runs, so "Name CONTAINS 'jo'" gives start 4 and end 13, leaving field
                // "Name" and value "'jo'".
                _type = ComparisonType.Contains;
            }
            else
            {
                _text = "";
                _type = ComparisonType.Undefined;
            }

            GetComparisonBounds(expression);
        }

        private void GetComparisonBounds(string expression)
        {
            // For Undefined the text is "", which IndexOf would find at 0, so it is not searched.
            _startIdx = (_type == ComparisonType.Undefined) ? -1 : expression.IndexOf(_text);

            // Example: in "Q2>=3" the text ">=" starts at 2, so EndIdx is 3; with no operator both
            // stay at -1.
            if (_startIdx >= 0)
                _endIdx = _startIdx + _text.Length - 1;
            else
                _endIdx = -1;
        }
    }

    class ExpressionInfo
    {
        private string _text;
        private string _field;
        private string _value;
        private bool _isValueNumerical;
        private int _numericalValue;
        private ComparisonInfo _comparisonInfo;

        public string Text { get => _text; set => _text = value; }
        public string Field { get => _field; set => _field = value; }
        public string Value { get => _value; set => _value = value; }
        public bool IsValueNumerical { get => _isValueNumerical; set => _isValueNumerical = value; }
        public int NumericalValue { get => _numericalValue; set => _numericalValue = value; }
        public ComparisonInfo ComparisonInfo { get => _comparisonInfo; set => _comparisonInfo = value; }

        public ExpressionInfo(string expression)
        {
            // Set the expression text.
            _text = expression;

            // Determine the comparison type of the expression
            // and obtain the beginning and ending index of the comparison signal(s)
            _comparisonInfo = new ComparisonInfo(expression);

            GetFieldAndValue();
        }

        /// <summary>
        /// With no operator, field and value stay empty and IsValueNumerical stays false. Example:
        /// for "Q2&gt;=3" the field is "Q2" and the value is "3", taken from just after EndIdx.
        /// </summary>
        private void GetFieldAndValue()
        {
            _field = "";
            _value = "";

            if (_comparisonInfo.StartIdx < 0)
                return;

            _field = _text.Substring(0, _comparisonInfo.StartIdx);
            _value = _text.Substring(_comparisonInfo.EndIdx + 1);

            if ((_value.StartsWith(@"'") && _value.EndsWith(@"'")) ||
                ((_value.StartsWith(@"""") && _value.EndsWith(@""""))))
            {
                // Both quote kinds are trimmed in turn, so a value in single quotes and one in
                // double quotes both lose their quotes.
                _value = Value.Trim('\'');
                _value = Value.Trim('"');
                _isValueNumerical = false;
            }
            else 
            {
                // If parsing fails, for example on an unquoted yes, the value stays as text and
                // IsValueNumerical stays false, so it is compared as a string; TryParse sets
                // _numericalValue to 0 in that case.
                if (Int32.TryParse(_value, out _numericalValue))
                    _isValueNumerical = true;
            }
        }
    }
}
